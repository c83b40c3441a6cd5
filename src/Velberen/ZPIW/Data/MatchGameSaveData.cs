/*
 * Stores the state of a match game: level id, lives, credits, three ammo counts, score and whether
 * a game is halfway. PrepareForBuild sets fixed starting values, and SetJsonData copies every
 * field from a saved record.
 */
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "GameProgression/MatchGameSaveData", fileName = "MatchGameSaveData")]
    public class MatchGameSaveData : ScriptableObject
    {
        public int m_levelId;
        public int m_lives;
        public int m_credits;
        public int m_grenadeAmmo;
        public int m_heavyMachinegunAmmo;
        public int m_flamethrowerAmmo;
        public int m_score;
        public bool m_existsHalfwayMatchGame;

        public void PrepareForBuild()
        {
            // The starting values are written as literals here rather than read from any other
            // asset.
            m_levelId = 1;
            m_lives = 2;
            m_credits = 1;
            m_grenadeAmmo = 3;
            m_heavyMachinegunAmmo = 50;
            m_flamethrowerAmmo = 25;
            m_score = 0;
            m_existsHalfwayMatchGame = false;
        }

        public void SetJsonData(MatchGameSaveData_ToSave jsonData)
        {
            m_levelId = jsonData.m_levelId;
            m_lives = jsonData.m_lives;
            m_credits = jsonData.m_credits;
            m_grenadeAmmo = jsonData.m_grenadeAmmo;
            m_heavyMachinegunAmmo = jsonData.m_heavyMachinegunAmmo;
            m_flamethrowerAmmo = jsonData.m_flamethrowerAmmo;
            m_existsHalfwayMatchGame = jsonData.m_existsHalfwayMatchGame;
            m_score = jsonData.m_score;
        }
    }
}
