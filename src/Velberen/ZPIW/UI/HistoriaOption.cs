/*
 * Starts story mode: selecting the option unfocuses the screen and makes the Momotaro prefab and
 * portrait player one's character. With no halfway game saved, it resets progress once the fade to
 * black finishes, saves, and loads the Loading scene; otherwise it shows ConfirmHistoriaPanel.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
	public class HistoriaOption : SimpleOption
	{
		#region Fields
		[TitleAttribute("Other", null, TitleAlignments.Left, true, true)]
		public GlobalGameStats m_globalGameStats;
		public MatchGameSaveData m_saveData;
		public FadeTrigger m_fade;

		public GameObject m_momotaroPlayer;
		public Sprite m_momotaroPortrait;
		public SpriteVariable m_playerPortrait;

		[SerializeField]
		private IntVariable m_currentLives;
		[SerializeField]
		private IntVariable m_currentCredits;
		[SerializeField]
		private Ammo m_grenadeAmmo;
		[SerializeField]
		private Ammo m_heavyMachinegunAmmo;
		[SerializeField]
		private Ammo m_flamethrowerAmmo;
		[SerializeField]
		private IntVariable m_matchGameCurrentScore;
		#endregion

		#region Methods
		protected override void DoSelect(int playerId = 0)
		{
			m_navigationScreen.IsFocused = false;
			m_playerPortrait.Value = m_momotaroPortrait;
			m_globalGameStats.m_player1Character = m_momotaroPlayer;
			this.m_globalGameStats.m_currentGameMode = GlobalGameStats.GameMode.Historia;
			// The reset waits for OnFinishFade so the scene loads only after the 1.5 second fade
			// to black has run.
			if (!this.m_saveData.m_existsHalfwayMatchGame)
			{
				this.m_fade.OnFinishFade += delegate
				{
					this.m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = 1;
					// Marked true before SaveData, so a later selection of this option goes to the
					// confirmation panel instead.
					this.m_saveData.m_existsHalfwayMatchGame = true;
					this.m_currentLives.Value = 2;
					this.m_currentCredits.Value = 2;
					this.m_heavyMachinegunAmmo.SetAmmoToDefault();
					this.m_flamethrowerAmmo.SetAmmoToDefault();
					this.m_grenadeAmmo.SetAmmoToDefault();
					// Debug cheats make all three ammo types infinite after their defaults are
					// set.
					if (this.m_globalGameStats.m_debugCheats.Value)
					{
						this.m_heavyMachinegunAmmo.Infinite = true;
						this.m_flamethrowerAmmo.Infinite = true;
						this.m_grenadeAmmo.Infinite = true;
					}
					this.m_matchGameCurrentScore.Value = 0;
					PersistentDataManager.Instance.SaveData();
					SceneManager.LoadScene("Loading");
				};
				this.m_fade.Fade(Color.clear, Color.black, 1.5f);
				base.DoSelect(playerId);
				return;
			}
			else
			{
				// A halfway game exists, so the choice is handed to ConfirmHistoriaPanel and
				// nothing is reset here.
				this.m_mainController.ShowScreen("ConfirmHistoriaPanel", null);
			}
		}
        #endregion
    }
}
