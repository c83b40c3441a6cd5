/*
 * Asset holding game-wide settings shared by reference: the current game mode, character objects
 * for players one and two, multiplayer and debug-cheat flags as BoolVariable assets, and the
 * active LevelsOrderLine. PrepareForBuild has an empty body.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.UI;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(
    menuName = "Stats/GlobalGameStats", fileName = "GlobalGameStats")]
    public class GlobalGameStats : ScriptableObject
    {
        public enum GameMode
        {
            Historia, Arcade, ArcadeByLevel
        }

        public GameMode m_currentGameMode;

        [SerializeField] public GameObject m_player1Character;
        
        [SerializeField] public GameObject m_player2Character;

        public BoolVariable m_inMultiplayerMode;

        public LevelsOrderLine m_currentLevelOrderLine;


        public BoolVariable m_debugCheats;

        
        public void PrepareForBuild()
        {
        }
    }
}
