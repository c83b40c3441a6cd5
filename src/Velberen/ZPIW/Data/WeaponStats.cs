/*
 * Inspector-editable asset with no behaviour of its own, grouping one weapon's hit settings
 * (damage type, ray or sphere cast, push, damage, fire rate), separate ammo for each player,
 * first, cyclic and last shot sounds, and the visuals used when firing.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Stats/Weapon")]
    public class WeaponStats : ScriptableObject
    {
        [Header("Weapon settings")]
        [PreviewField()]
        public Sprite m_image;
        public int m_id;
        public DamageType m_damageType;
        public bool m_isSphereCast;

        /// <summary>
        /// Odin shows the radius in the inspector only while m_isSphereCast is ticked.
        /// </summary>
        [ShowIf("m_isSphereCast", true)]
        public float m_radius;
        public float m_pushAmount;
        public int m_damagePerImpact;
        public int m_shotsPerSecond;

        /// <summary>
        /// Each of the two players gets its own Ammo value.
        /// </summary>
        public Ammo m_ammoPlayer1;
        public Ammo m_ammoPlayer2;
        
        [Header("Audio settings")]
        public AudioData m_clipFirstShot;
        public AudioData m_clipCyclicShot;
        public AudioData m_clipLastShot;
        public int m_shotClipsPerSecond;
        public FloatReference m_loopAudioClipDelay;

        [Header("Graphic settings")]
        public FloatReference m_distanceToShowShotFx;
        public FloatReference m_maxShotDistance;
        public Sprite m_crosshairSprite;
        public GameObject m_projectile;
        public GameObject m_shootingParticles;
    }
}
