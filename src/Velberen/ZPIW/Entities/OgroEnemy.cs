/*
 * Enemy that absorbs early hits by covering up. While its energiaCubrirse pool is positive,
 * CanRecieveDamage refuses damage and may switch the animator to a head or body cover pose, chosen
 * by the hit zone name. A coroutine started in Start counts the cover time down. When the time
 * runs out, it clears both pose flags and lets the enemy attack again.
 */
using UnityEngine;
using Velberen.ZPIW.Managers;
using System.Collections;
using DG.Tweening;

namespace Velberen.ZPIW.Entities
{
    using Velberen.ZPIW.Data;
    using Sirenix.OdinInspector;

    public class OgroEnemy : Enemy
    {
        [TitleAttribute("Cubrirse ogro data")]
        public int energiaCubrirse = 30;

        public GameObject m_particulasDeImpacto;

        public float m_tiempoEntreImpactos;

        public float m_tiempoCubriendose;

        public float m_duracionParticulasImpacto;

        private float m_currentTiempoCubriendose;

        private float m_timeLastCubirCabeza;

        private float m_timeLastCubrirCuerpo;

        protected void Start()
        {
            SetPlayerTransform();
            // A negative start means no cover is pending, so the coroutine does nothing until
            // SetCubriendose sets a positive time.
            m_currentTiempoCubriendose = -10;

            Debug.Log("empiezo el ogro---------------------------------------------------------------------------------");
            StartCoroutine(VolverAIdleEnTiempo());

            m_timeLastCubirCabeza = 0;
            m_timeLastCubrirCuerpo = 0;

            
        }

        /// <summary>
        /// Every hit while the pool is positive is refused, including the one that empties it.
        /// Example: a pool of 30 with hits of 10 goes 30→20, 20→10, 10→0, all refused; the fourth
        /// hit finds 0 and is accepted. Cover starts only when the seconds since level load exceed
        /// the last cover time plus m_tiempoEntreImpactos.
        /// </summary>
        public override bool CanRecieveDamage(DamageType type, ImpactZoneZombie zone, int amount)
        {
            if (m_isInmune)
            {
                return false;
            }
            if (energiaCubrirse <= 0)
            {
                return true;
            }
            else
            {
                energiaCubrirse -= amount;
                if (zone.m_collisionVolume.Contains("cabeza"))
                {
                    if (Time.timeSinceLevelLoad > m_timeLastCubirCabeza + m_tiempoEntreImpactos)
                    {
                        SetCubriendose(true);
                        return false;
                    }
                    return false;
                            
                }
                else if(zone.m_collisionVolume.Contains("cuerpo"))
                {
                    if (Time.timeSinceLevelLoad > m_timeLastCubrirCuerpo + m_tiempoEntreImpactos)
                    {
                        SetCubriendose(false);
                        return false;
                    }
                    return false;
                }
            }
            return false;

        }

        /// <summary>
        /// Blocks attacks and sets exactly one of the two pose flags; calling again restarts the
        /// full cover time.
        /// </summary>
        private void SetCubriendose(bool isCabeza)
        {
            m_canAttack = false;
            m_animator.SetBool("CubrirseCabeza", isCabeza);
            m_animator.SetBool("CubrirseCuerpo", !isCabeza);
            m_currentTiempoCubriendose = m_tiempoCubriendose;
        }

        
        IEnumerator VolverAIdleEnTiempo()
        {
            while(true)
            {
                // The sign is read before the decrement, so the reset runs once, on the call where
                // the timer crosses zero; afterwards the timer stays negative and nothing repeats.
                bool debeComprobar = m_currentTiempoCubriendose > 0;
                m_currentTiempoCubriendose -=  Time.deltaTime;
                if (debeComprobar && m_currentTiempoCubriendose < 0)
                {
                    m_canAttack = true;
                    m_animator.SetBool("CubrirseCabeza", false);
                    m_animator.SetBool("CubrirseCuerpo", false);
                }
                yield return null;
            }
           

        } 
    }
}
