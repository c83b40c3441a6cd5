/*
 * Runs a two-phase boss as a chain of coroutine states, then replaces it with another boss.
 * OnEnable resets the flags and starts the intro through SetState. Each state ends by calling
 * SetState with a fixed next step, with ChangeToRandomAttackState, or with DerrumbeState once a
 * wing is gone. Its four FaisanCollisionVOlume zones send hits back into TakeDamagePrimeraFase and
 * OnDestroyZone, and SetState re-arms their flags at every transition. m_needToIsBringedDown is
 * the shared switch: OnDestroyZone raises it, each state checks it at its exits, and SetState
 * turns it into m_isBringedDown. Losing the head, or the body after being brought down, calls
 * Mutacion.
 */
using PelvaNix;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Entities.Enemies
{

    public class Faisan : Enemy
    {
        /// <summary>
        /// Tag for the attack that just finished. ChangeToRandomAttackState uses it so the same
        /// attack is never picked twice in a row.
        /// </summary>
        private enum LastFaisanAttack
        {
            none,
            huevos,
            bombardeo,
            disparoEstatico
        }

        private IEnumerator m_currentFaisanState;

        [Sirenix.OdinInspector.Title("Faisan Data:")]
        public FaisanCollisionVOlume m_alaIzquierda;
        public FaisanCollisionVOlume m_alaDerecha;
        public FaisanCollisionVOlume m_cuerpo;
        public FaisanCollisionVOlume m_cabeza;

        public float m_irHaciaArribaDuration;
        public float m_introDuration;
        public float m_posarseEnElTemploDuration;
        public float m_bombardeoDuration;
        public float m_derrumbarseDuration;

        public Vector3 m_posicionInicial;
        public Vector3 m_posicionPosadoDelTemplo;
        public int m_numeroDisparosTemplo;
        public float m_bolasFuegoPorSegundo;
        public DestructibleElement m_templo;
        public Vector3 m_posicionParaEmpezarBombardeo;
        public Vector3 m_posicionFinalBombardeo;
        public float m_proyectilesDeBombardeoPorSegundo;
        /// <summary>
        /// Z band, exclusive at both ends (x lower, y upper), inside which Bombardeo drops
        /// projectiles.
        /// </summary>
        public Vector2 m_rangoZParaLanzarProyectiles;
        public float m_huevosPorSegundo;
        public Vector3 m_posicionIzquierdaLanzamientoHuevos;
        public Vector3 m_posicionDerechaLanzamientoHuevos;
        public Vector2 m_ranfoXParaLanzarHuevos;
        public GameObject m_particulasAlChocarContraELSuelo;
        public float m_timeToLanzarParticulasSueloDeAnimacionDerrumbarse;
        public AudioData m_sonidoChocarSuelo;
        public GameObject m_particulasPolvoSueloAlVolar;
        public GameObject m_particulasAlMutar;

        public Vector2 m_rangoDisparosVolandoYdisparando;
        public Vector2 m_rangoDeTiempoAnimationAlasVolando;

        public GameObject m_bossPerro;

        /// <summary>
        /// Degrees per second of the half circle flown before each dive. At the default 20 the turn
        /// lasts 180 / 20 = 9 seconds.
        /// </summary>
        public float m_speedRotationToBombardear = 20f;

        [Sirenix.OdinInspector.Title("Huevos:")]
        public GameObject m_bolasTemplo;
        public AudioData m_sonidoProyectil;
        public Transform m_originBolaFuego;
        public Transform m_originHuevo;
        public Transform m_targetHuevo;
        public GameObject m_huevo;

        [Sirenix.OdinInspector.Title("Bombardeo:")]
        public GameObject m_particulasBombardeoCagada;
        public Transform m_originCagadas;

        [Sirenix.OdinInspector.Title("Disparo estático:")]
        public Vector3[] m_posicionesDeDisparo;
        public float m_aparecerDesdeArribaDuration;

        [HideInInspector]
        public bool m_isBringedDown;
        private LastFaisanAttack m_lastFaisanAttack;

        private int m_huevosLanzados;
        private bool m_isMutated;

        private void OnEnable()
        {
            base.OnEnable();
            m_isMutated = false;
            m_isBringedDown = false;

            m_lastFaisanAttack = LastFaisanAttack.none;

            // The temple is found by scene object name. When it is absent, IntroState skips the
            // perched phase and goes straight to the egg pass.
            GameObject obj = GameObject.Find("n3ds_momotaro_03_templo");
            if (obj != null)
            {
                m_templo = obj.GetComponent<DestructibleElement>();
            }
            // Initial arming: head and body cannot be worn below their floor, while the wings take
            // full damage.
            m_cabeza.m_lifeLimitEnabled = true;
            m_cuerpo.m_lifeLimitEnabled = true;

            m_alaDerecha.m_lifeLimitEnabled = false;
            m_alaIzquierda.m_lifeLimitEnabled = false;

            transform.position = m_posicionInicial;

            SetState(IntroState());
        }

        /// <summary>
        /// First-phase hit handler. Whichever zone was struck, all four flash, and the damage lands
        /// on one wing chosen by a coin flip, passed with attacker id 1. The FlashZone calls run
        /// before the null checks, so all four zones must be assigned.
        /// </summary>
        public void TakeDamagePrimeraFase(int amount, DamageType type)
        {
            float chance = Random.Range(0f, 1f);

            m_cabeza.FlashZone();
            m_cuerpo.FlashZone();
            m_alaDerecha.FlashZone();
            m_alaIzquierda.FlashZone();

            if (chance < 0.5f)
            {
                if (m_alaDerecha != null)
                {
                    m_alaDerecha.RestHealth(type, 1, amount);
                }
            }
            else
            {
                if (m_alaIzquierda != null)
                {
                    m_alaIzquierda.RestHealth(type, 1, amount);
                }
            }
        }

        /// <summary>
        /// Called by a zone whose energy fell below 1, with that zone's collision volume name. The
        /// name is tested by substring in this order: wing, head, body.
        /// </summary>
        public void OnDestroyZone(string zone)
        {
            if (zone.Contains("ala"))
            {
                if (!m_isBringedDown)
                {
                    // Only records the request. The running state acts on it at its next exit, and
                    // SetState then sets m_isBringedDown. The head is opened up at once, with no
                    // floor, so it can be destroyed.
                    m_needToIsBringedDown = true;

                    if (m_cabeza != null)
                    {
                        m_cabeza.m_disabled = false;
                        m_cabeza.m_lifeLimitEnabled = false;
                    }
                }
            }
            else if (zone.Contains("cabeza"))
            {
                Mutacion();
            }
            else if (zone.Contains("cuerpo"))
            {
                // Losing the body knocks out a wing with a 1000-point hit through its normal
                // TakeDamage path. The right wing is used if it is assigned, otherwise the left.
                if (m_alaDerecha != null)
                {
                    m_alaDerecha.m_disabled = false;
                    m_alaDerecha.m_lifeLimitEnabled = false;
                    m_alaDerecha.TakeDamage(DamageType.Normal, 1000);
                }
                else if (m_alaIzquierda != null)
                {
                    m_alaIzquierda.m_disabled = false;
                    m_alaIzquierda.m_lifeLimitEnabled = false;
                    m_alaIzquierda.TakeDamage(DamageType.Normal, 1000);
                }

                // In the first phase the body is refilled to its starting energy, so it cannot be
                // the killing zone. Once the boss is brought down, losing the body ends the fight.
                if (!m_isBringedDown)
                {
                    m_cuerpo.m_zone.m_energy = m_cuerpo.m_initialEnergy;
                }
                else
                {
                    Mutacion();
                }
            }
        }

        /// <summary>
        /// Ends this boss. It awards the score, spawns m_bossPerro at the same position sharing
        /// this projectiles manager, and plays pooled particles there. Destroying this object also
        /// stops the running state coroutine.
        /// </summary>
        private void Mutacion()
        {
            // Guard for when head and body both fall: a second call does nothing.
            if (m_isMutated)
                return;
            m_isMutated = true;

            // Aumentar puntuación por "matar" al faisán.
            ScoreManager.Instance.AddScoreWithoutMultiplier(5000, 0, bombDeath: false);
            ScoreManager.Instance.AddScoreWithoutMultiplier(5000, 1, bombDeath: false);

            GameObject gameObject = GameObject.Instantiate(m_bossPerro, transform.position, Quaternion.identity);

            gameObject.GetComponent<Enemy>().m_projectilesManager = m_projectilesManager;

            if (m_particulasAlMutar != null)
            {
                GameObject particulas = ObjectPoolingManager.Instance.GetObject(m_particulasAlMutar, true);
                particulas.transform.SetParent(null);
                particulas.transform.position = transform.position;
                particulas.transform.localScale = Vector3.one;
            }
            Destroy(base.gameObject);
        }

        /// <summary>
        /// Re-arms every zone, then starts the next coroutine. First all zones are disabled and
        /// capped. Then the wings are opened without a cap and the body is enabled; in the second
        /// phase, head and body are also opened without a cap. Example: a first-phase move into
        /// HuevosState leaves the wings enabled but capped, the body enabled but capped, and the
        /// head disabled. The calling coroutine is not stopped, so each state calls this as its
        /// last step.
        /// </summary>
        private void SetState(IEnumerator nextState)
        {
            DisableAllDamageZones();
            EnableAllLimitLifeZones();
            // Promotes the request raised by OnDestroyZone into the phase flag that the zones
            // read.
            if (m_needToIsBringedDown)
            {
                m_isBringedDown = true;
            }

            if (m_isBringedDown)
            {
                if (m_cabeza != null)
                {
                    m_cabeza.m_lifeLimitEnabled = false;
                    m_cabeza.m_disabled = false;
                }
                if (m_cuerpo != null)
                {
                    m_cuerpo.m_lifeLimitEnabled = false;
                    m_cuerpo.m_disabled = false;
                }
            }

            if (m_alaDerecha != null)
            {
                m_alaDerecha.m_disabled = false;
                m_alaDerecha.m_lifeLimitEnabled = false;
            }
            if (m_alaIzquierda != null)
            {
                m_alaIzquierda.m_disabled = false;
                m_alaIzquierda.m_lifeLimitEnabled = false;
            }
            if (m_cuerpo != null)
            {
                m_cuerpo.m_disabled = false;
            }

            // The egg pass caps the wings: compared by the iterator's kind (a new, unstarted one).
            if (nextState.GetType() == HuevosState().GetType())
            {
                m_alaDerecha.m_lifeLimitEnabled = true;
                m_alaIzquierda.m_lifeLimitEnabled = true;
            }

            StartCoroutine(nextState);
        }

        private void EnableAllLimitLifeZones()
        {
            if (m_cabeza != null)
            {
                m_cabeza.m_lifeLimitEnabled = true;
            }
            if (m_cuerpo != null)
            {
                m_cuerpo.m_lifeLimitEnabled = true;
            }
            if (m_alaDerecha != null)
            {
                m_alaDerecha.m_lifeLimitEnabled = true;
            }
            if (m_alaIzquierda != null)
            {
                m_alaIzquierda.m_lifeLimitEnabled = true;
            }
        }

        private void DisableAllDamageZones()
        {
            if (m_cabeza != null)
            {
                m_cabeza.m_disabled = true;
            }
            if (m_cuerpo != null)
            {
                m_cuerpo.m_disabled = true;
            }
            if (m_alaDerecha != null)
            {
                m_alaDerecha.m_disabled = true;
            }
            if (m_alaIzquierda != null)
            {
                m_alaIzquierda.m_disabled = true;
            }
        }

        /// <summary>
        /// Scripted entrance timed against the animations. The boss lands in two steps, shows the
        /// energy panel, kicks up dust four times, then flies off while its shadow fades over
        /// m_irHaciaArribaDuration. Every wait uses WaitForSecondsWithPause, so pausing stretches
        /// the whole sequence.
        /// </summary>
        private IEnumerator IntroState()
        {
            m_currentFaisanState = IntroState();
            yield return WaitForSecondsWithPause(5.367f);
            m_animator.SetTrigger("Parar1");
            transform.position -= new Vector3(0f, 2.39f, 0f);
            yield return WaitForSecondsWithPause(3.1f);
            m_animator.SetTrigger("Parar2");

            UIBossesEnergyController.Instance.ShowScreen("FaisanEnergyPanel", null);

            yield return WaitForSecondsWithPause(1.4833333f);
            Object.Instantiate(m_particulasPolvoSueloAlVolar, transform.position, Quaternion.identity);
            yield return WaitForSecondsWithPause(0.48333332f);
            Object.Instantiate(m_particulasPolvoSueloAlVolar, transform.position, Quaternion.identity);
            yield return WaitForSecondsWithPause(1.9166666f);
            Object.Instantiate(m_particulasPolvoSueloAlVolar, transform.position, Quaternion.identity);
            m_animator.SetTrigger("VolarArriba");
            m_shadow.SetVisibility(false, m_irHaciaArribaDuration, false);
            Object.Instantiate(m_particulasPolvoSueloAlVolar, transform.position, Quaternion.identity);
            yield return WaitForSecondsWithPause(m_irHaciaArribaDuration);
            // Shadow height while flying. DerrumbeState restores the value from m_data when the
            // boss lands.
            m_shadow.m_shadowHeight = 0.125f;

            // Brought down already goes straight to the crash. No temple found in OnEnable skips
            // the perch.
            if (m_needToIsBringedDown)
            {
                SetState(DerrumbeState());
            }
            else if (m_templo == null)
            {
                SetState(HuevosState());
            }
            else
            {
                SetState(PosarseEnTemploState());
            }
        }

        private IEnumerator PosarseEnTemploState()
        {
            transform.position = m_posicionPosadoDelTemplo;
            m_animator.SetTrigger("PosarseTemplo");
            yield return WaitForSecondsWithPause(4f);
            m_animator.SetTrigger("IdleTemplo");

            float timer = 0f;
            int numeroDisparos = 0;

            // A shot comes after 1.5 s of unpaused time, counted from when the previous shot
            // finished. Adding DispararDesdeTemplo's own 1.63 s, one cycle takes about 3.1 s. The
            // loop stops early when the destroyed temple reference compares equal to null, or when
            // m_isBringedDown is set.
            while (numeroDisparos < m_numeroDisparosTemplo && !m_isBringedDown && m_templo != null)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }
                timer += Time.deltaTime;
                if (timer > 1.5f)
                {
                    timer = 0f;
                    yield return DispararDesdeTemplo();
                    numeroDisparos++;
                }
                yield return null;
            }

            m_animator.SetTrigger("VolarDelTemplo");
            yield return WaitForSecondsWithPause(3.8f);

            if (m_needToIsBringedDown)
            {
                SetState(DerrumbeState());
            }
            else
            {
                SetState(HuevosState());
            }
        }

        /// <summary>
        /// Throws one fireball, and is reused in the air and on the ground with a different
        /// trigger. The ball is parented to the launch origin for 0.85 s so it follows the throw,
        /// then released toward the targeted player position one unit lower. The whole call takes
        /// 1.63 s of unpaused time, and callers yield on it.
        /// </summary>
        private IEnumerator DispararDesdeTemplo(string animationDisparar = "LanzaBola")
        {
            m_animator.SetTrigger(animationDisparar);
            GameObject bola = GameObject.Instantiate(m_bolasTemplo, m_originBolaFuego.position, Quaternion.identity);
            bola.transform.SetParent(m_originBolaFuego);
            yield return WaitForSecondsWithPause(0.85f);
            bola.transform.SetParent(null);
            bola.GetComponent<LinearEnemyProjectile>().StartParabolicLaunch(0f, 15f, GetTargetPlayerPosition(true) - Vector3.up, 20f, "x", alignDirection: false, projectilesManager: m_projectilesManager);
            yield return WaitForSecondsWithPause(0.78f);
        }

        /// <summary>
        /// Rolls 0, 1 or 2 (the int upper bound is exclusive) and redirects any roll that would
        /// repeat lastAttack. Eggs becomes bombing, bombing becomes eggs, and static shooting
        /// becomes bombing. Example: after bombing, rolls 0 and 1 both give eggs and 2 gives static
        /// shooting. A brought-down boss ignores the roll and crashes.
        /// </summary>
        private void ChangeToRandomAttackState(LastFaisanAttack lastAttack)
        {
            int randomValue = Random.Range(0, 3);

            if (m_isBringedDown)
            {
                SetState(DerrumbeState());
                return;
            }

            if (randomValue == 0)
            {
                if (lastAttack != LastFaisanAttack.huevos)
                {
                    SetState(HuevosState());
                }
                else
                {
                    SetState(VolarParaBombardeoState());
                }
            }
            else if (randomValue == 1)
            {
                if (lastAttack != LastFaisanAttack.bombardeo)
                {
                    SetState(VolarParaBombardeoState());
                }
                else
                {
                    SetState(HuevosState());
                }
            }
            else if(randomValue == 2)
            {
                if (lastAttack != LastFaisanAttack.disparoEstatico)
                {
                    SetState(DisparoEstaticoVolandoState());
                }
                else
                {
                    SetState(VolarParaBombardeoState());
                }
            }
        }

        /// <summary>
        /// Egg pass. From the left launch point the boss glides toward the right one at 18 units
        /// per second. It drops an egg every 0.1 s while x is strictly between -6 and 6. Crossing
        /// that 12-unit band takes about 0.67 s, so a pass drops roughly six eggs.
        /// </summary>
        private IEnumerator HuevosState()
        {
            if (m_debug)
                Debug.Log("<color=#FFE188>El faisan entra en estado 'Huevos");

            m_shadow.SetVisibility(true, 0.5f, false);
            float timer = 0f;

            transform.position = m_posicionIzquierdaLanzamientoHuevos;
            transform.LookAt(m_posicionDerechaLanzamientoHuevos);
            m_animator.SetTrigger("Planear");

            // The pass ends when AreSame reports that x matches the right-hand point. y and z are
            // not compared.
            while (!MathUtils.AreSame(transform.position.x, m_posicionDerechaLanzamientoHuevos.x))
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }
                transform.position = Vector3.MoveTowards(transform.position, m_posicionDerechaLanzamientoHuevos, 18f * Time.deltaTime);
                if (transform.position.x > -6f)
                {
                    if (transform.position.x < 6f)
                    {
                        timer += Time.deltaTime;
                        if (timer >= 0.1f) // Limite a 10 disparos por segundo.
                        {
                            LanzamientoHuevo();
                            timer = 0f;
                        }
                    }
                }
                yield return null;
            }
            m_shadow.SetVisibility(false, 0.5f, false);

            // Resets the per-pass count that staggers LanzamientoHuevo's third argument.
            m_huevosLanzados = 0;
            yield return WaitForSecondsWithPause(4.0f);

            if (m_needToIsBringedDown)
            {
                SetState(DerrumbeState());
            }
            else
            {
                ChangeToRandomAttackState(LastFaisanAttack.huevos);
            }
        }

        private void LanzamientoHuevo()
        {
            // The third Launch argument grows by 0.5 with each egg of the current pass: 0, 0.5,
            // 1.0 and so on.
            GameObject gameObject = GameObject.Instantiate(m_huevo, m_originHuevo.position, Quaternion.identity);
            gameObject.GetComponent<HuevoFaisan>().Launch(m_targetHuevo.position, 17f, m_huevosLanzados * 0.5f);
            m_huevosLanzados = m_huevosLanzados + 1;
        }

        /// <summary>
        /// Each pass flies to a point near the dive start, circles half a turn, then dives in
        /// Bombardeo.
        /// </summary>
        private IEnumerator VolarParaBombardeoState()
        {
            m_shadow.SetVisibility(true, 0.5f, false);

            // One or two bombing passes (the bound is re-rolled on every check).
            for (int i = 0; i < Random.Range(1, 3); i++)
            {
                m_animator.SetTrigger("Planear");
                // The approach point is 6 units left of the dive start, with up to 2 units of
                // random jitter in x.
                Vector3 positionToInitiateRotation = new Vector3(m_posicionParaEmpezarBombardeo.x + Random.Range(-2f, 2f) - 6f, m_posicionParaEmpezarBombardeo.y, m_posicionParaEmpezarBombardeo.z);
                transform.LookAt(positionToInitiateRotation);
                Debug.Log("tengo que ir al punto: " + positionToInitiateRotation);

                float timer = 0f;
                bool isInPosition = false;
                while (!isInPosition)
                {
                    if (m_isPause.Value)
                    {
                        yield return null;
                        continue;
                    }
                    // Flaps every 0.5 s while flying. Arrival means being within 0.1 units of the
                    // point.
                    transform.position = Vector3.MoveTowards(transform.position, positionToInitiateRotation, 18f * Time.deltaTime);

                    timer += Time.deltaTime;
                    if (timer > 0.5f)
                    {
                        timer = 0f;
                        m_animator.SetTrigger("Aleteo");
                    }

                    if (Vector3.Distance(transform.position, positionToInitiateRotation) < 0.1f)
                    {
                        isInPosition = true;
                    }

                    yield return null;
                }

                timer = 0f;
                isInPosition = false;
                // The pivot is 3 units to the right, so half a turn around it carries the boss 6
                // units right and flips its heading. Example: dive start x = 10 and jitter +1 give
                // approach x = 5, pivot x = 8, and the turn ends near x = 11.
                positionToInitiateRotation.x += 3f;
                while (!isInPosition)
                {
                    if (m_isPause.Value)
                    {
                        yield return null;
                        continue;
                    }
                    transform.RotateAround(positionToInitiateRotation, Vector3.up, m_speedRotationToBombardear * Time.deltaTime);

                    timer += Time.deltaTime;
                    // The turn is timer-based, so it can overshoot 180 degrees by up to one
                    // frame's rotation.
                    if (timer > 180f / m_speedRotationToBombardear)
                    {
                        isInPosition = true;
                    }

                    yield return null;
                }
                yield return Bombardeo();
            }
            m_shadow.SetVisibility(false, 0.25f, false);

            if (m_needToIsBringedDown)
            {
                SetState(DerrumbeState());
            }
            else
            {
                ChangeToRandomAttackState(LastFaisanAttack.bombardeo);
            }
        }

        /// <summary>
        /// Dives toward m_posicionFinalBombardeo at 21 units per second, facing the direction of
        /// travel. Rotation speed is lowered to 30 for the dive and restored to 360 afterwards.
        /// </summary>
        private IEnumerator Bombardeo()
        {
            if (m_debug)
                Debug.Log("<color=#FFE188>El faisan entra en estado 'Bombardeo'</color>");

            m_mirarEnDireccion = true;
            m_rotationSpeed = 30f;
            bool isBombardeoFinish = false;
            float timer = 0f;

            m_animator.SetTrigger("CaidaPicado");

            while (!isBombardeoFinish)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }
                transform.position = Vector3.MoveTowards(transform.position, m_posicionFinalBombardeo, 21f * Time.deltaTime);

                if (transform.position.z > m_rangoZParaLanzarProyectiles.x)
                {
                    if (transform.position.z < m_rangoZParaLanzarProyectiles.y)
                    {
                        timer += Time.deltaTime;
                        // The interval is the inverse of the rate. At 4 per second a drop comes
                        // every 0.25 s inside the z band. A rate of 0 gives an infinite interval,
                        // so nothing is dropped.
                        if (timer >= 1f/m_proyectilesDeBombardeoPorSegundo)
                        {
                            LanzamientoCagada();
                            timer = 0f;
                        }
                    }
                }

                // The dive finishes within 0.1 units of the end point, then holds for 2 s before
                // the pass loop continues.
                if (Vector3.Distance(transform.position, m_posicionFinalBombardeo) < 0.1f)
                {
                    isBombardeoFinish = true;
                }

                yield return null;
            }

            m_mirarEnDireccion = false;
            m_rotationSpeed = 360f;
            yield return WaitForSecondsWithPause(2f);
        }

        private void LanzamientoCagada()
        {
            // Spawned at the drop origin with up to 0.25 units of random x offset, and told which
            // object launched it.
            GameObject gameObject = GameObject.Instantiate(m_particulasBombardeoCagada, m_originCagadas.position + Vector3.right * Random.Range(-0.25f, 0.25f), Quaternion.identity);
            gameObject.GetComponent<CagadaFaisan>().Launch(base.gameObject);
        }

        private IEnumerator DisparoEstaticoVolandoState()
        {
            if (m_debug)
                Debug.Log("<color=#FFE188>El faisan entra en estado 'Disparo Estatico Volando'</color>");

            m_mirarAlJugador = true;
            // Clears any pending Planear trigger so it cannot fire during this hover.
            m_animator.ResetTrigger("Planear");
            m_shadow.SetVisibility(true, 0.5f, false);

            m_animator.SetTrigger("AparecerDesdeArriba");
            // Picks any entry of m_posicionesDeDisparo. The array must not be empty: with zero
            // entries, index 0 is out of range.
            transform.position = m_posicionesDeDisparo[UnityEngine.Random.Range(0, m_posicionesDeDisparo.Length)];

            yield return WaitForSecondsWithPause(m_aparecerDesdeArribaDuration);
            m_animator.SetTrigger("PararEnELAire");

            // Fires two or three shots, re-rolling the bound on each check. Each shot follows a
            // random 0.5 to 1.5 s pause, and losing a wing meanwhile breaks out early.
            for (int i = 0; i < Random.Range(2, 4); i++)
            {
                yield return WaitForSecondsWithPause(Random.Range(.5f, 1.5f));

                if (m_needToIsBringedDown)
                {
                    break;
                }
                yield return DispararDesdeTemplo("LanzaBolaVolando");

                if (m_needToIsBringedDown)
                {
                    // Losing a wing right after a shot makes the boss immune during the exit
                    // below. Immunity is cleared before the next state starts.
                    m_isInmune = true;
                    break;
                }
            }

            yield return WaitForSecondsWithPause(1.5f);
            m_animator.SetTrigger("VolarArriba");
            yield return WaitForSecondsWithPause(1.2f);
            m_shadow.SetVisibility(false, 1.1f, false);
            yield return WaitForSecondsWithPause(1.2f);
            m_shadow.SetVisibility(true, 0.5f, false);
            // Reappears briefly at the right egg launch point, with the shadow shown and then
            // hidden, before leaving.
            transform.position = m_posicionDerechaLanzamientoHuevos;
            
            yield return WaitForSecondsWithPause(1.5f);
            m_shadow.SetVisibility(false, 0.5f, false);

            m_mirarAlJugador = false;
            m_isInmune = false;

            if (m_needToIsBringedDown)
            {
                SetState(DerrumbeState());
            }
            else
            {
                ChangeToRandomAttackState(LastFaisanAttack.disparoEstatico);
            }
        }

        public float m_gradosInicialesDerrumbe;
        public float m_alturaDerrumbe = 7f;
        /// <summary>
        /// Pending second-phase request. OnDestroyZone raises it when a wing is destroyed; the
        /// state exits and SetState read it.
        /// </summary>
        private bool m_needToIsBringedDown;

        /// <summary>
        /// Final state. The boss falls from the fixed spot (-22, m_alturaDerrumbe, 22) with yaw
        /// m_gradosInicialesDerrumbe. It hits the ground with sound, pooled particles and camera
        /// shake, then walks toward (0, 0, 12) at 3 units per second.
        /// </summary>
        private IEnumerator DerrumbeState()
        {
            transform.position = new Vector3(-22f, m_alturaDerrumbe, 22f);
            transform.rotation = Quaternion.Euler(0, m_gradosInicialesDerrumbe, 0f);
            m_shadow.m_shadowHeight = m_data.m_shadowHeight;
            m_shadow.SetVisibility(true, 1f, false);
            m_animator.SetTrigger("CaidaHerido");

            yield return WaitForSecondsWithPause(1f);

            AudioManager.Instance.Play(this, m_sonidoChocarSuelo, true, null, transform.position);

            if (m_particulasAlChocarContraELSuelo != null)
            {
                GameObject particulas = ObjectPoolingManager.Instance.GetObject(m_particulasAlChocarContraELSuelo, true);
                particulas.transform.position = transform.position;
                particulas.transform.localScale = Vector3.one;
            }

            CameraShake.Instance.Shake(0.5f, 0.5f);
            yield return WaitForSecondsWithPause(1.73f);

            m_animator.SetTrigger("CaminarSuelo");
            Vector3 target = new Vector3(0, 0, 12f);
            m_mirarEnDireccion = true;
            float timer = 0f;
            bool isInPosition = false;
            // This loop never exits on its own; the fight ends when Mutacion destroys the object.
            // A shot is fired every 2 s of unpaused time, both while walking and after stopping to
            // face the player.
            while (true)
            {
                if (m_isPause.Value)
                {
                    yield return null;
                    continue;
                }
                if (!isInPosition)
                {
                    transform.position = Vector3.MoveTowards(transform.position, target, 3f * Time.deltaTime);
                }
                if (Vector3.Distance(transform.position, target) < 0.1)
                {
                    isInPosition = true;
                    m_animator.SetTrigger("Parar1");
                    m_mirarAlJugador = true;
                    m_mirarEnDireccion = false;
                }
                timer += Time.deltaTime;
                if (timer > 2f)
                {
                    timer = 0f;
                    yield return DispararDesdeTemplo();
                }
                yield return null;
            }
        }
    }
}
