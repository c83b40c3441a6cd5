/*
 * Performs a grenade blast at the object's position. It plays the attacker's controller vibration
 * and the explosion sound, applies area damage and a push through Explosion.MakeExplosion, then
 * sets the particle instance to loop and tells it to end after two cycles.
 */
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;
using PelvaNix.VibrationManager;
using UnityEngine;
using static Velberen.ZPIW.Data.Enumerators;

namespace Velberen.ZPIW.Entities
{
    public class GrenadeExplosion : CustomMonoBehaviour
    {
        #region PublicVariables

        public IntReference m_damage;
        public FloatReference m_explosionRadius;
        public AudioData m_explosionAudioData;
        public LayerMask m_layerMask;
        [HideInInspector]
        public int m_attackerId;

        #endregion


        #region PrivateVariables

        /// <summary>
        /// The push force is fixed for every grenade, while damage and radius come from inspector
        /// references.
        /// </summary>
        private const float PushForce = 400;

        #endregion




        #region PublicMethods

        public void MakeExplosion()
        {
            // An attacker id below 1 vibrates player one's controller and any other id vibrates
            // player two's, the same rule the weapons apply to player numbers.
            if (m_attackerId < 1)
            {
                VibrationManager.Instance.SetVibration(VibrationType.GranadaExplotar, PlayerVibration.Player1);

            }
            else
            {
                VibrationManager.Instance.SetVibration(VibrationType.GranadaExplotar, PlayerVibration.Player2);

            }
            AudioManager.Instance.Play(this, m_explosionAudioData);

            Explosion.MakeExplosion(m_explosionRadius, transform.position, m_layerMask,
                    DamageType.BombFrontal, m_damage,
                    PushForce, m_attackerId);

            GetComponent<ParticleSystemInstance>().m_looping = true;

            GetComponent<ParticleSystemInstance>().DestroyAfterCycles(2);
        }

        #endregion
    }
}
