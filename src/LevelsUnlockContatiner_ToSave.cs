/*
 * Turns a LevelsUnlockedContainer into a serializable array of id and unlocked pairs, with one
 * LevelUnlock_ToSave for each level in the order GetLevels returns them.
 */
using UnityEngine;
using Velberen.ZPIW.Data;
using System;

[Serializable]
public class LevelsUnlockContatiner_ToSave
{
    public LevelUnlock_ToSave[] m_levels;

    public LevelsUnlockContatiner_ToSave(LevelsUnlockedContainer originalData)
    {
        LevelsUnlockedContainer.LevelUnlock[] originalLevels = originalData.GetLevels();
        // The array is sized to the source, so index i holds level i; an empty container gives an
        // empty array.
        m_levels = new LevelUnlock_ToSave[originalLevels.Length];
        for (int i = 0; i < originalLevels.Length; i++)
        {
            m_levels[i] = new LevelUnlock_ToSave(originalLevels[i].m_id, originalLevels[i].m_unlocked);
        }
    }
}

[Serializable]
public class LevelUnlock_ToSave
{
    public int id;
    public bool unLocked;

    public LevelUnlock_ToSave(int id, bool unLocked)
    {
        this.id = id;
        this.unLocked = unLocked;
    }
}
