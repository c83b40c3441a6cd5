/*
 * Keeps a pooled particle trail on a projectile's position every update until DisableTrail is
 * called or the followed object becomes inactive. After that the trail stays where it is while its
 * particles are turned off.
 */
using Velberen.Plugins.Utils;
using UnityEngine;

using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(ParticleSystemInstance))]
    public class GrenadeTrail : CustomMonoBehaviour
    {
        //Public Variables.
        [HideInInspector] public Transform m_projectileToFollow;
        public ParticleSystemInstance m_currentParticles;

        //Private Variables.
        private bool m_projectileIsAlive;




        private void OnEnable()
        {
            base.OnEnable();
            // Reset on every enable because pooled trails are reused; a trail previously stopped
            // by DisableTrail would otherwise never follow again.
            m_projectileIsAlive = true;
        }

        public override void Updating()
        {
            if((m_projectileIsAlive) 
                && (m_projectileToFollow != null) 
                && (m_projectileToFollow.gameObject.activeSelf))
            {
                transform.position = m_projectileToFollow.position;
            }
        }

        public void DisableTrail()
        {
            m_projectileIsAlive = false;
            m_currentParticles.DisableParticles();
        }
    }
}
