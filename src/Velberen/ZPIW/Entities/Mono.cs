/*
 * Drives the Mono boss as a chain of coroutines. After an entry delay it walks to the left or
 * right post, then keeps choosing at random between throwing a skull and jumping sides. Each state
 * calls SelectNewAvailableState when it ends, so only one state coroutine runs at a time. Its
 * energy panel is shown on enable. DieMono stops the chain and runs the death sequence, which
 * awards score and ends the level.
 */
using DG.Tweening;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Rewired;
using Velberen.ZPIW.Utils;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities
{
    public class Mono : Enemy
    {
        [Title("Mono Data:", horizontalLine: true)]
        public float m_velocidad = 17f;
        public GameObject m_calavera;
        public Transform m_origenCalvera;
        public Vector3 m_posicionIzquierda;
        public Vector3 m_posicionDerecha;
        public Vector2 m_rangoTiempoLanzarEscombro;

        public float m_tiempoParaMostrarCalavera = 0.033f;
        public float m_tiempoParaLanzar = 0.233f;
        public AudioData m_sonidoMuerte;

        private float m_remainingTimeToChangeTarget;
        private float m_remainingTimeToAttack;

        public enum MonoState { Aparecer, Caminar, Disparar, CambioDeLado }

        protected void OnEnable()
        {
            base.OnEnable();
            UIBossesEnergyController.Instance.ShowScreen("MonoEnergyPanel");
            SetState(MonoState.Aparecer);
            // Both facing flags are cleared because the states aim the model themselves with
            // transform.LookAt.
            m_mirarAlJugador = false;
            m_mirarEnDireccion = false;
        }

        void SetState(MonoState state)
        {
            switch (state)
            {
                case MonoState.Aparecer:
                    StartCoroutine(Aparecer());
                    break;
                case MonoState.Caminar:
                    // The post is chosen from the current side: at negative x it walks to
                    // m_posicionIzquierda with IsDerecha set, otherwise to m_posicionDerecha with
                    // it cleared.
                    if (transform.position.x < 0)
                    {
                        m_animator.SetBool("IsDerecha", true);
                        StartCoroutine(CaminarState(m_posicionIzquierda));
                    }
                    else
                    {
                        m_animator.SetBool("IsDerecha", false);
                        StartCoroutine(CaminarState(m_posicionDerecha));
                    }

                    break;
                case MonoState.Disparar:
                    // The wait before the first throw is drawn fresh between the x and y of
                    // m_rangoTiempoLanzarEscombro each time this state is entered.
                    m_remainingTimeToAttack = Random.Range(m_rangoTiempoLanzarEscombro.x, m_rangoTiempoLanzarEscombro.y);
                    StartCoroutine(Shooting());
                    break;
                case MonoState.CambioDeLado:
                    StartCoroutine(ChangingTempleSide());
                    break;
            }
        }

        void SelectNewAvailableState()
        {
            // Random.Range with ints excludes the upper bound, so this yields 0 or 1 and both
            // follow-up states have even odds.
            int state = Random.Range(0, 2);
            if (state == 0)
            {
                SetState(MonoState.Disparar);
            }
            else
            {
                SetState(MonoState.CambioDeLado);
            }
        }

        /// <summary>
        /// Moves at a fixed 15 units per second and finishes in the same frame it comes within 0.1
        /// of the target. This loop does not check the pause flag.
        /// </summary>
        IEnumerator GoToPosition(Vector3 target)
        {
            bool isInPosition = false;
            while (!isInPosition)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, 15f * Time.deltaTime);
                if (Vector3.Distance(transform.position, target) < 0.1)
                {
                    isInPosition = true;
                }
                else
                {
                    yield return null;
                }
            }
        }

        IEnumerator Aparecer()
        {
            yield return WaitForSecondsWithPause(2.3f);
            SetState(MonoState.Caminar);
        }

        IEnumerator CaminarState(Vector3 target)
        {
            m_animator.SetTrigger("Caminar");
            transform.LookAt(target);
            yield return GoToPosition(target);
            // Zeroing z before the second LookAt turns the model toward the point with the same x
            // and y at depth zero once it has arrived.
            target.z = 0;
            transform.LookAt(target);
            SelectNewAvailableState();
        }

        IEnumerator Shooting()
        {
            m_animator.SetTrigger("Parar");
            transform.LookAt(GetTargetPlayerPosition(true));
            yield return WaitForSecondsWithPause(m_remainingTimeToAttack);
            m_animator.SetTrigger("Disparar");
            m_remainingTimeToAttack = Random.Range(m_rangoTiempoLanzarEscombro.x, m_rangoTiempoLanzarEscombro.y);
            yield return WaitForSecondsWithPause(m_tiempoParaMostrarCalavera);
            // The skull is parented to the origin point so it follows that point during the
            // wind-up before release.
            GameObject newProyectile = Instantiate(m_calavera, m_origenCalvera.position, Quaternion.identity);
            newProyectile.transform.SetParent(m_origenCalvera);
            
            // The waits are relative, so release happens m_tiempoParaLanzar after the Disparar
            // trigger: 0.233 s with the defaults.
            yield return WaitForSecondsWithPause(m_tiempoParaLanzar- m_tiempoParaMostrarCalavera);
            newProyectile.transform.SetParent(null);
            newProyectile.GetComponent<EnemyProyectile>().StartParabolicLaunch(35f, 2f, GetTargetPlayerPosition(true), 0, "x", true, m_projectilesManager);
            // The remaining wait is 0.933 minus both times. With the defaults, 0.033 + 0.2 + 0.667
            // puts the next state 0.9 s after the trigger.
            yield return WaitForSecondsWithPause(0.933f-m_tiempoParaLanzar-m_tiempoParaMostrarCalavera);
            SelectNewAvailableState();

        }

        IEnumerator ChangingTempleSide()
        {
            m_animator.SetTrigger("Saltar");
            yield return WaitForSecondsWithPause(1.067f);
            // The side flag is read after the jump wait, so it reflects where the model stands
            // once the jump has played.
            if (transform.position.x < 0f)
            {
                m_animator.SetBool("IsDerecha", true);
            }
            else
            {
                m_animator.SetBool("IsDerecha", false);
            }
            SelectNewAvailableState();
        }

        IEnumerator DieSTate()
        {
            AudioManager.Instance.Play(this, m_sonidoMuerte, true, null, transform.position);
            m_animator.SetTrigger("Morir");  

            // Score is added twice, once with 0 and once with 1 as the second argument.
            ScoreManager.Instance.AddScoreWithoutMultiplier(5000, 0);
            ScoreManager.Instance.AddScoreWithoutMultiplier(5000, 1);

            EventManager.Instance.EndLevel();
            yield return WaitForSecondsWithPause(4f);
             
        }

        public void DieMono()
        {
            // Stopping all coroutines first ends whatever state is running, so no
            // SelectNewAvailableState call follows the death.
            StopAllCoroutines();
            StartCoroutine(DieSTate());
        }
    }
}
