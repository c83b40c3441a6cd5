/*
 * Pairs one character's prefab variants with its suit state; PlayableCharactersContainer picks
 * prefab 0 or 1 from that state.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Data/PlayableCharacterList")]
    public class PlayableCharacterList : ScriptableObject
    {
        public GameObject[] m_characters;
        public CharacterSuitsState m_characterSuitsState;
    }
}
