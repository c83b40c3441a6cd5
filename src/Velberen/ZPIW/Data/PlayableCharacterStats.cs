/*
 * Inspector-editable asset with no behaviour of its own, holding a playable character's icon, id
 * and name, movement speed, three chest-angle offsets (standing still, moving right, moving left)
 * and audio data for damage, evasion, being caught and melee attacks.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Stats/PlayableCharacterList")]
    public class PlayableCharacterStats : ScriptableObject
    {
        [Header("Weapon settings")]

        [PreviewField()] public Sprite m_playerIcon;
        public int m_id;
        public string m_name;

        [Header("Movement settings")]
        public FloatReference m_movementSpeed;
        public Vector3Reference m_staticChestAngleOffset;
        public Vector3Reference m_movementRightChestAngleOffset;
        public Vector3Reference m_movementLeftChestAngleOffset;


        [Header("Audio settings")]
        public AudioData m_damageAudioClip;

        public AudioData m_evasionAudioClip;

        public AudioData m_caughtAudioClip;

        public AudioData m_meleeAttackAudioClip;
    }
}
