/*
 * Flattens a CharacterSuitsState into plain serializable objects for saving as JSON:
 * CharacterSuitState_ToState copies the advertise flag and wraps each entry of m_suits, in the
 * same order, as a CharacterSuit_ToSave that holds its id, unlocked and chosen values.
 */
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    #region Json to save
    [System.Serializable]
    public class CharacterSuit_ToSave
    {
        public string id;
        public bool unlocked;
        public bool chosen;

        public CharacterSuit_ToSave(CharacterSuitsState.CharacterSuit originalData)
        {
            id = originalData.m_id;
            unlocked = originalData.m_unlocked;
            chosen = originalData.m_chosen;
        }
    }

    [System.Serializable]
    public class CharacterSuitState_ToState
    {
        public CharacterSuit_ToSave[] suits;
        public bool mustAdvertiseUnlockment = false;

        public CharacterSuitState_ToState(CharacterSuitsState originalData)
        {
            mustAdvertiseUnlockment = originalData.m_mustAdvertiseUnlockment;
            // The array is sized from m_suits.Count, so an empty suit list is saved as an empty
            // array rather than null.
            suits = new CharacterSuit_ToSave[originalData.m_suits.Count];
            for (int i = 0; i < originalData.m_suits.Count; i++)
            {
                suits[i] = new CharacterSuit_ToSave(originalData.m_suits[i]);
            }
        }
    }
    #endregion
}
