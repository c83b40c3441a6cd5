/*
 * Lets an enemy absorb hits in a cover pose until a pool of energy runs out. InitializeCover binds
 * the enemy, marks it as covering and prepares a hidden impact-particle instance attached to it.
 * CheckDamageWhileCovering is then called for each hit: it subtracts energy and either ends
 * covering for good or calls SetCoverState to start or extend the pose. Starting the pose saves
 * the enemy's attack permission and suspends its AI. The per-frame Updating countdown later
 * restores that permission, resumes the AI state unless the enemy is mid-attack, and hides the
 * particles when their own timer expires.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using DG.Tweening;

namespace Velberen.ZPIW.Entities
{       
    [RequireComponent(typeof(Enemy))]
    public class AttackCoverComponent : CustomMonoBehaviour
    {
        /// <summary>
        /// Cover energy: each blocked hit subtracts its damage, and covering ends for good once
        /// this drops below 1.
        /// </summary>
        public int m_energia = 30;
        public float m_tiempoEntreImpactos = 1;
        /// <summary>
        /// Each hit restarts the pose countdown at 75% of this value, so the default 0.7 keeps the
        /// pose for 0.525 seconds after the latest hit.
        /// </summary>
        public float m_tiempoCubriendose = 0.7f;
        public float m_duracionParticulasImpacto = 0.1f;
    
        public GameObject m_particulasDeImpacto; 
    
        [HideInInspector] public Enemy m_enemy;
    
        /// <summary>
        /// Positive only while a pose is running; both the per-frame countdown and the
        /// energy-exhausted path test it to decide whether they must undo the pose.
        /// </summary>
        private float m_remainingCoveringTime;
        private float m_remainingImpactParticlesTime;
    
        private GameObject m_currentImpactParticles;
    
        /// <summary>
        /// The enemy's m_canAttack value captured when a pose starts and written back when it ends,
        /// so covering does not leave attacks disabled.
        /// </summary>
        private bool m_attackPermissionBeforeCover;

        /// <summary>
        /// Replaces the inspector defaults with values parsed from the text fields of the data
        /// record, resolving the particle object through FindObject.
        /// </summary>
        public void SetData(BloquearAtaquesData data)
        {
            m_energia = MathUtils.ParseTextInt(data.m_energia);
            m_particulasDeImpacto = FindObject.FindGameObject(data.m_particulasDeImpacto);
            m_tiempoEntreImpactos = MathUtils.ParseTextFloat(data.m_tiempoEntreImpactos);
            m_tiempoCubriendose = MathUtils.ParseTextFloat(data.m_tiempoCubriendose);
            m_duracionParticulasImpacto = MathUtils.ParseTextFloat(data.m_duracionParticulasImpacto);
        }
        public override void Updating()
        {
            CheckCoverState();
        }

        private void CheckCoverState()
        {
            if (m_enemy != null)
            {
                // The particle timer runs only while an instance exists; reaching zero hides the
                // instance but keeps it, so the next hit can reactivate it.
                if (m_remainingImpactParticlesTime > 0 && m_currentImpactParticles != null)
                {
                    m_remainingImpactParticlesTime -= Time.deltaTime;

                    if (m_remainingImpactParticlesTime <= 0)
                    {
                        m_currentImpactParticles.SetActive(false);
                    }
                }

                if (m_remainingCoveringTime > 0)
                {
                    m_remainingCoveringTime -= Time.deltaTime;

                    // The pose has ended, so the saved permission is restored; if the enemy is
                    // attacking, its AI stays suspended and its state is not resumed here.
                    if (m_remainingCoveringTime <= 0)
                    {
                        m_enemy.m_animator.SetBool("IsCovering", false);
                        
                        m_enemy.m_canAttack = m_attackPermissionBeforeCover;

                        if (!m_enemy.m_isAttacking)
                        {
                            m_enemy.m_isAiActive = true;
                            m_enemy.m_currentState.ResumeState(m_enemy);
                        }
                    }   
                }                
            }
        }

        /// <summary>
        /// Must run before CheckDamageWhileCovering or SetCoverState, because both dereference
        /// m_enemy. Timers start at zero, so no pose is active until the first hit.
        /// </summary>
        public void InitializeCover(Enemy enemy)
        {
            this.m_enemy = enemy;
            
            m_enemy.m_isCoveringAttacks = true;
            
            m_remainingCoveringTime = 0;
            m_remainingImpactParticlesTime = 0;
            
            if (this.m_particulasDeImpacto != null)
            {
                m_currentImpactParticles = Instantiate(this.m_particulasDeImpacto);
                m_currentImpactParticles.SetActive(false);
                
                // Scale is set to one while the instance has no parent, and SetParent keeps world
                // transforms by default, so the instance keeps a world scale of one once attached
                // to the enemy.
                m_currentImpactParticles.transform.SetParent(null);
                m_currentImpactParticles.transform.localScale = Vector3.one;
                
                m_currentImpactParticles.transform.position = this.transform.position;
                m_currentImpactParticles.transform.SetParent(this.transform);
                
                m_currentImpactParticles.GetComponent<ParticleSystemInstance>().m_notDestroy = true;                
            }
        }

        /// <summary>
        /// Returns true when this hit used up the cover and false when the hit was blocked.
        /// Example: with 30 energy and hits of 10, the first two return false and the third returns
        /// true, because 30-10-10-10 = 0 is below 1.
        /// </summary>
        public bool CheckDamageWhileCovering(ImpactZoneZombie zone, int amount)
        { 
            m_energia -= amount;
            
        	if (m_energia < 1)
        	{
                m_enemy.m_isCoveringAttacks = false;
                
                // Attack permission and AI are restored only when a cover pose is still running,
                // since outside it neither was taken by this component.
                if (m_remainingCoveringTime > 0)
                {
                    m_enemy.m_canAttack = m_attackPermissionBeforeCover;
                    m_enemy.m_isAiActive = true;
                    m_enemy.m_currentState.ResumeState(m_enemy);
                }
                
                m_remainingCoveringTime = 0;
                m_remainingImpactParticlesTime = 0;
                
                m_enemy.m_animator.SetBool("IsCovering", false);
                
                if(this.m_currentImpactParticles != null)
                {
                    m_currentImpactParticles.transform.SetParent(null);

                    m_currentImpactParticles.GetComponent<ParticleSystemInstance>().DisableParticles();
                }
                
                if(m_enemy.m_debug)
                    Debug.Log("<color=#AC88FF>¡" + m_enemy.name + " ya no puede cubrirse! </color>");

                return true;
        	}
            
            // A hit zone whose collision volume name contains "cabeza" selects the head-cover
            // animation; any other zone selects body cover.
            SetCoverState(zone.m_collisionVolume.Contains("cabeza"));
            
            // A random impact sound plays only when the enemy's data lists at least one.
            if(m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length > 0)
            {
                AudioManager.Instance.PlayOneShot(this, m_enemy.m_data.m_sounds.m_sonidosDeImpacto[UnityEngine.Random.Range(0, m_enemy.m_data.m_sounds.m_sonidosDeImpacto.Length)], true, this.transform, Vector3.zero);
            }

            return false;
        }
        /// <summary>
        /// Saving and suspending happen only when the animator is not already covering. Otherwise a
        /// second hit would save the false value set by the first hit, and attacks would stay off
        /// when the pose ends. Later hits only refresh the head flag and the timers.
        /// </summary>
        public void SetCoverState(bool isHead){

            if(!m_enemy.m_animator.GetBool("IsCovering")){
                m_attackPermissionBeforeCover = m_enemy.m_canAttack;
                
                m_enemy.m_canAttack = false;
                m_enemy.m_isAiActive = false;
                
                m_enemy.m_animator.SetBool("IsParado", true);
                m_enemy.m_animator.SetBool("IsCovering", true);
            }

            m_enemy.m_animator.SetBool("CubrirseCabeza", isHead);
            
            m_remainingCoveringTime = m_tiempoCubriendose * 0.75f;
            m_remainingImpactParticlesTime = m_duracionParticulasImpacto;
            
            // Reactivates particles that the per-frame timer has hidden since the previous hit.
            if (this.m_currentImpactParticles != null && !this.m_currentImpactParticles.activeInHierarchy)
            {
                m_currentImpactParticles.SetActive(true);
            }
        }
    }
}
