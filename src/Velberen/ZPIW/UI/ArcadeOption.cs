/*
 * Menu option that prepares the shared game state for an arcade match when chosen, then hands off
 * to the base option's selection. It sets the game mode, gives one credit and one life to each
 * player, and resets all three weapon ammo pools of both players to their defaults. Ammo is made
 * infinite only while the debug cheat flag is on, and the match score goes back to zero before the
 * base selection runs.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class ArcadeOption : SimpleOption
    {
        [SerializeField] private GlobalGameStats m_globalGameStats = null;

        [SerializeField] private IntVariable m_currentLivesP1 = null;
        [SerializeField] private IntVariable m_currentLivesP2 = null;
        [SerializeField] private IntVariable m_currentCredits = null;

        [SerializeField] private Ammo m_currentGrenadeAmmoP1 = null;
        [SerializeField] private Ammo m_currentHeavyMachinegunAmmoP1 = null;
        [SerializeField] private Ammo m_currentFlamethrowerAmmoP1 = null;

        [SerializeField] private Ammo m_currentGrenadeAmmoP2 = null;
        [SerializeField] private Ammo m_currentHeavyMachinegunAmmoP2 = null;
        [SerializeField] private Ammo m_currentFlamethrowerAmmoP2 = null;

        [SerializeField] private IntVariable m_matchGameCurrentScore = null;

        protected override void DoSelect(int playerId = 0)
        {
            m_globalGameStats.m_currentGameMode = GlobalGameStats.GameMode.Arcade;

            // Arcade always starts from a single credit and a single life per player, whatever the
            // previous match left in these shared variables.
            m_currentCredits.Value = 1;

            m_currentLivesP1.Value = 1;
            m_currentLivesP2.Value = 1;

            m_currentHeavyMachinegunAmmoP1.SetAmmoToDefault();
            m_currentFlamethrowerAmmoP1.SetAmmoToDefault();
            m_currentGrenadeAmmoP1.SetAmmoToDefault();

            m_currentHeavyMachinegunAmmoP2.SetAmmoToDefault();
            m_currentFlamethrowerAmmoP2.SetAmmoToDefault();
            m_currentGrenadeAmmoP2.SetAmmoToDefault();

            // The flag is copied rather than only set, so a selection made with cheats off also
            // clears infinite ammo left over from an earlier cheated run.
            m_currentHeavyMachinegunAmmoP1.Infinite = m_globalGameStats.m_debugCheats.Value;
            m_currentFlamethrowerAmmoP1.Infinite = m_globalGameStats.m_debugCheats.Value;
            m_currentGrenadeAmmoP1.Infinite = m_globalGameStats.m_debugCheats.Value;

            m_currentHeavyMachinegunAmmoP2.Infinite = m_globalGameStats.m_debugCheats.Value;
            m_currentFlamethrowerAmmoP2.Infinite = m_globalGameStats.m_debugCheats.Value;
            m_currentGrenadeAmmoP2.Infinite = m_globalGameStats.m_debugCheats.Value;

            m_matchGameCurrentScore.Value = 0;

            // Called last, so whatever the base selection triggers already sees the arcade state
            // written above.
            base.DoSelect(playerId);
        }
    }
}
