/*
 * Stores the unlock and choice state of a fixed list of character suits, plus a flag for
 * announcing an unlock. Lookups by id scan the list and act on the first entry whose id is equal.
 * An unknown id only logs a warning, and queries then answer false. Saved state is restored by
 * list position. PrepareForBuild resets every flag, while Restart clears only the choices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Unlockables/CharacterSuitsState", fileName = "CharacterSuitsState")]
    public class CharacterSuitsState : ScriptableObject
    {
        [System.Serializable]
        public class CharacterSuit
        {
            public string m_id;
            public bool m_unlocked;
            public bool m_chosen;

            /// <summary>
            /// Overwrites all three fields from the saved entry, including the id, so the saved
            /// order defines which suit each slot holds.
            /// </summary>
            public void SetJsonData(CharacterSuit_ToSave jsonData)
            {
                m_id = jsonData.id;
                m_unlocked = jsonData.unlocked;
                m_chosen = jsonData.chosen;
            }
        }

        public List<CharacterSuit> m_suits;
        public bool m_mustAdvertiseUnlockment;

        /// <summary>
        /// True as soon as any suit is unlocked. An empty list gives false.
        /// </summary>
        public bool CharacterUnlocked
        {
            get
            {
                for (int i = 0; i < m_suits.Count; i++)
                {
                    if (m_suits[i].m_unlocked)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True when at least one suit is unlocked but not yet chosen. Locked suits never count,
        /// even when they are unchosen.
        /// </summary>
        public bool HasSuitsThatCanBeChosen
        {
            get
            {
                for (int i = 0; i < m_suits.Count; i++)
                {
                    if (m_suits[i].m_unlocked && !m_suits[i].m_chosen)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The name test reads the asset's own name, not a suit's, so every suit in the list takes
        /// the same branch. Either all suits end up unlocked or all end up locked, and in both
        /// cases none is chosen.
        /// </summary>
        public void PrepareForBuild()
        {
            for (int i = 0; i < m_suits.Count; i++)
            {
                if (name.Contains("Momotaro"))
                {
                    m_suits[i].m_chosen = false;
                    m_suits[i].m_unlocked = true;
                }
                else
                {
                    m_suits[i].m_chosen = false;
                    m_suits[i].m_unlocked = false;
                }
            }
            m_mustAdvertiseUnlockment = false;
        }

        /// <summary>
        /// Pairs saved entries with m_suits by index. The saved suits array needs at least as many
        /// entries as m_suits, in the same order. Extra saved entries are ignored.
        /// </summary>
        public void SetJsondata(CharacterSuitState_ToState jsonData)
        {
            m_mustAdvertiseUnlockment = jsonData.mustAdvertiseUnlockment;
            for (int i = 0; i < m_suits.Count; i++)
            {
                m_suits[i].SetJsonData(jsonData.suits[i]);
            }
        }

        /// <summary>
        /// Only sets the first suit with a matching id. Unlocking an already unlocked suit changes
        /// nothing.
        /// </summary>
        public void UnlockSuit(string id)
        {
            for (int i = 0; i < m_suits.Count; i++)
            {
                if (m_suits[i].m_id.Equals(id))
                {
                    m_suits[i].m_unlocked = true;
                    return;
                }
            }

            Debug.LogWarning($"No existe el traje \"{id}\"");
        }

        public bool IsSuitUnlocked(string id)
        {
            for (int i = 0; i < m_suits.Count; i++)
            {
                if (m_suits[i].m_id.Equals(id))
                {
                    return m_suits[i].m_unlocked;
                }
            }

            Debug.LogWarning($"No existe el traje \"{id}\"");
            return false;
        }

        public bool IsSuitChosen(string id)
        {
            for (int i = 0; i < m_suits.Count; i++)
            {
                if (m_suits[i].m_id.Equals(id))
                {
                    return m_suits[i].m_chosen;
                }
            }

            Debug.LogWarning($"No existe el traje \"{id}\"");
            return false;
        }
        
        /// <summary>
        /// Only the matching suit is touched. Other suits keep their chosen flags, so several suits
        /// can be marked chosen at the same time.
        /// </summary>
        public void SetAsChosen(int playerNumber, string id)
        {
            for (int i = 0; i < m_suits.Count; i++)
            {
                if (m_suits[i].m_id.Equals(id))
                {
                    m_suits[i].m_chosen = true;
                    Debug.Log("El traje " + m_suits[i].m_id + " se queda como seleccionado? " + m_suits[i].m_chosen);
                    return;
                }
            }

            Debug.LogWarning($"No existe el traje \"{id}\"");
        }

        /// <summary>
        /// Clears every chosen flag but keeps the unlocked flags and the advertise flag.
        /// </summary>
        public void Restart()
        {
            Debug.LogWarning("Se resetea la seleccion de trajes en el contenedor " + name);
            for (int i = 0; i < m_suits.Count; i++)
            {
                CharacterSuit s = m_suits[i];
                s.m_chosen = false;
                m_suits[i] = s;
            }
        }
    }
}
