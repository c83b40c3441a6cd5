/*
 * A hit zone for an enemy that plays a death and then restarts instead of being removed.
 * TakeDamage lowers the zone's energy when CanRecieveDamage allows it and the zone is not already
 * dead. Below 1 it plays a death sound and burst particles and calls ReiniciarEnano; otherwise it
 * plays impact effects, may start burning and may trigger a damage animation. ReiniciarEnano marks
 * the enemy dead, spawns particles and an item and picks a death trigger, then
 * WaitToDeathAnimationToRestart waits out the animation, restores energy and flags, and counts
 * down m_wakeUpCount for the Asustado behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(Collider))]
    public class EnanoCollisionVolume : EnemyCollisionVolume
    {
        void ReiniciarEnano(DamageType type, int attackerId = 0)
        {
            m_enemy.m_isDead = true;
            m_enemy.m_isAiActive = false;
            m_enemy.m_mirarEnDireccion = false;
            if (m_enemy.m_deathParticles != null)
            {
                var particles = PelvaNix.ObjectPoolingManager.Instance.GetObject(m_enemy.m_deathParticles);
                // Detached and given unit scale so the pooled effect stays at the death spot with
                // its own size.
                particles.transform.SetParent(null);
                particles.transform.position = transform.position;
                particles.transform.localScale = Vector3.one;
                particles.GetComponent<ParticleSystemInstance>().m_looping = false;
            }
            // When m_muerteInstantanea is set no death trigger fires, and the coroutine skips its
            // waits and restores the enemy within the same call.
            if (!m_enemy.m_data.m_muerteInstantanea)
            {
                if (type == DamageType.BombFrontal)
                {
                    m_enemy.m_animator.SetTrigger("DieExplosionFront");
                }
                else if (type == DamageType.BombRear)
                {
                    m_enemy.m_animator.SetTrigger("DieExplosionRear");
                }
                else
                {
                    m_enemy.m_animator.SetTrigger("Die");
                }

            }

            m_enemy.SpawnItem(attackerId);
            // Runs on the enemy's MonoBehaviour, so this coroutine's lifetime follows that object
            // rather than this component.
            m_enemy.StartCoroutine(WaitToDeathAnimationToRestart());
        }

        IEnumerator WaitToDeathAnimationToRestart()
        {
            if (!m_enemy.m_data.m_muerteInstantanea)
            {
                // One frame passes first so the Animator has entered the state the death trigger
                // requested before its length is read.
                yield return null;

                yield return m_enemy.WaitForSecondsWithPause(m_enemy.m_animator.GetCurrentAnimatorStateInfo(0).length);

                m_enemy.m_animator.SetTrigger("Restart");
                yield return m_enemy.WaitForSecondsWithPause(0.1f);
            }

            // Energy returns to m_initialEnergy and both dead flags clear, so the zone can be hit
            // again.
            m_zone.m_energy = m_initialEnergy;
            m_enemy.m_isDead = false;
            m_isDead = false;
            m_enemy.m_isAiActive = true;
            m_enemy.m_mirarEnDireccion = true;
            if (m_enemy.m_currentBehaviour.m_type == Data.BehaviourType.Asustado)
            {
                // With m_wakeUpCount at 2, the first restart leaves 1 and the second leaves 0,
                // sending the enemy away with GoAway(true).
                m_enemy.m_currentBehaviour.m_wakeUpCount--;
                if (m_enemy.m_currentBehaviour.m_wakeUpCount <= 0)
                {
                    if (m_enemy.m_debug) Debug.Log("Enano " + m_enemy.name + " agota su numero de veces que puede resucitar y se larga");
                    m_enemy.GoAway(true);
                    m_enemy.m_isInmune = true; // el enano es inmune para no agarrar ni hacerle daño a la princesa
                }
            }
        }
        public override void TakeDamage(DamageType type, int amount, float pushAmount = 0, int attackerId = 0)
        {
            // Returning while m_isDead means hits during the death-and-restart sequence neither
            // lower energy nor repeat the death.
            if (!m_enemy.CanRecieveDamage(type, m_zone, amount) || m_isDead) return;

            m_zone.m_energy -= amount;

            if (m_enemy.m_data.m_weapons.abortaLanzamientoAlRecibirDisparo)
            {
                m_enemy.AbortAttack();
            }
            // With energy 3 and a hit of 3, energy becomes 0 and the restart path runs; a hit of 2
            // leaves 1 and only plays impact effects.
            if (m_zone.m_energy < 1)
            {
                m_isDead = true;

                if (m_specialDeathSound != null)
                {
                    AudioManager.Instance.PlayOneShot(m_enemy, m_specialDeathSound, true, transform);
                }

                if (m_particulasAlReventar != null)
                {
                    GameObject part = PelvaNix.ObjectPoolingManager.Instance.GetObject(m_particulasAlReventar);
                    part.transform.SetParent(null);
                    part.transform.position = transform.position + Vector3.up * 0.5f;
                    part.transform.localScale = Vector3.one;
                    part.GetComponent<ParticleSystemInstance>().m_looping = false;
                }
                ReiniciarEnano(type, attackerId);

            }
            else
            {
                RecieveImpactEffect();
                if (m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
                {
                    // Random.Range with integer bounds excludes the upper bound, so every index
                    // picked is a valid sound.
                    AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[UnityEngine.Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)], true, transform);
                }

                // Para que no se vuelva a prender si es que esta apagandose
                if (type == DamageType.Fire && !m_enemy.m_isBurning)
                {
                    m_enemy.TryStartBurning(attackerId);
                }

                // Damage animations play only when the zone allows them, m_isAgarrando is false
                // and the enemy is not dead.
                if (m_zone.m_reproduceImpactAnimation && !m_enemy.m_isAgarrando && !m_enemy.m_isDead)
                {
                    // HeadDamage is true only when the zone's m_collisionVolume text contains
                    // "cabeza".
                    m_enemy.m_animator.SetBool("HeadDamage", m_zone.m_collisionVolume.Contains("cabeza"));

                    // IsPlayingDamageAnimation is set true below, so a second hit cannot fire
                    // another damage trigger while the flag stays set.
                    if (!m_enemy.m_animator.GetBool("IsPlayingDamageAnimation") && m_enemy.m_animator.GetBool("CanPlayDamageAnimations"))
                    {
                        // este if pregunta si hay un archivo de animacion y reproduce esta si es que existe
                        // si no existe va hacer que la animacion por defecto y mas simple se reproduzca y la mascara de restringir pecho se ponga ahi
                        if(!string.IsNullOrEmpty(m_zone.m_impactAnimationFile))
                        {
                            m_enemy.m_animator.SetTrigger("Damage");
                        } else
                        {
                            m_enemy.m_animator.SetTrigger("ReceiveShot");
                        }
                        m_enemy.m_animator.SetBool("IsPlayingDamageAnimation", true);
                        if (m_enemy.m_debug) Debug.Log("<color=#FF857B>" + m_enemy + " reproduce animacion de daño en " + m_zone.m_collisionVolume + "</color>");
                        if( m_enemy.m_data.m_ia.m_detenerseAlRecibirDanyo )
                        {
                            StartCoroutine(StopIAWhenRecieveShot());
                        }
                    }
                }
            }
        }
    }

}
