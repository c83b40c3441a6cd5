/*
 * Snapshots a match in progress for saving: the constructor copies the level id, lives, credits,
 * the three ammo counts, the score and the halfway-match flag from MatchGameSaveData, field by
 * field.
 */
using Velberen.ZPIW.Data;
using System;

[Serializable]
public class MatchGameSaveData_ToSave
{
    public int m_levelId;
    public int m_lives;
    public int m_credits;
    public int m_grenadeAmmo;
    public int m_heavyMachinegunAmmo;
    public int m_flamethrowerAmmo;
    public int m_score;
    public bool m_existsHalfwayMatchGame;

    /// <summary>
    /// Every field is a direct copy with no conversion, so the order of the assignments does not
    /// matter.
    /// </summary>
    public MatchGameSaveData_ToSave(MatchGameSaveData data)
    {
        m_levelId = data.m_levelId;
        m_lives = data.m_lives;
        m_credits = data.m_credits;
        m_grenadeAmmo = data.m_grenadeAmmo;
        m_heavyMachinegunAmmo = data.m_heavyMachinegunAmmo;
        m_flamethrowerAmmo = data.m_flamethrowerAmmo;
        m_existsHalfwayMatchGame = data.m_existsHalfwayMatchGame;
        m_score = data.m_score;
    }    
}
