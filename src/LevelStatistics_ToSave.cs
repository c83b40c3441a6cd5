/*
 * Flattens one level's statistics into a serializable snapshot: the constructor copies the best
 * combo, the best single-player and multiplayer scores, the best destruction percentage and four
 * per-character flags from a LevelStadistics object.
 */
using Velberen.ZPIW.Data;
using System;

[Serializable]
public class LevelStatistics_ToSave
{
    public int m_maxCombo;
    public float m_maxTotalScore;
    public float m_maxTotalScoreMultiplayer;
    public float m_maxDestructionPercentage;
    public bool m_momotaro;
    public bool m_dorothy;    
    public bool m_alicia;    
    public bool m_blancanieves;

    /// <summary>
    /// Each value is cast explicitly to the snapshot's field type, and the source object is only
    /// read.
    /// </summary>
    public LevelStatistics_ToSave(LevelStadistics data)
    {
        m_maxCombo = (int)data.m_maxCombo;
        m_maxTotalScore = (float)data.m_maxTotalScore;
        m_maxTotalScoreMultiplayer = (float)data.m_maxTotalScoreMultiplayer;
        m_maxDestructionPercentage = (float)data.m_maxDestructionPercentage;
        m_momotaro = (bool)data.m_momotaro;
        m_dorothy = (bool)data.m_dorothy;
        m_alicia = (bool)data.m_alicia;
        m_blancanieves = (bool)data.m_blancanieves;
    }
}
