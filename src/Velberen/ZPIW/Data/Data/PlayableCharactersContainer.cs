/*
 * Asset that holds one PlayableCharacterList per character, addressed by list index. From each
 * entry's CharacterSuitsState it picks which prefab to spawn and reports whether that character is
 * unlocked.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Data.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Containers/PlayableCharacterContainer")]
    public class PlayableCharactersContainer : ScriptableObject
    {
        public enum PlayableCharacters { Momotaro, Dorothy, Alicia, Blancanieves }

        [ShowInInspector]
        public List<PlayableCharacterList> m_playableCharacters;

        private readonly char[] m_charactersToTrim = new char[] { '1', '2' };

        /// <summary>
        /// Returns prefab 1 when IsSuitChosen("Historia") is true for the entry and prefab 0
        /// otherwise, so such an entry needs at least two prefabs; index must lie within
        /// m_playableCharacters.
        /// </summary>
        public GameObject GetPlayableCharacterWithName(int index, string otherPlayer)
        {
            if (m_playableCharacters[index].m_characterSuitsState.IsSuitChosen("Historia"))
            {
                return m_playableCharacters[index].m_characters[1];
            }
            else
            {
                return m_playableCharacters[index].m_characters[0];
            }
        }

        public bool CheckIfCharacterAvailable(int index)
        {
            return m_playableCharacters[index].m_characterSuitsState.CharacterUnlocked;
        }
    }
}
