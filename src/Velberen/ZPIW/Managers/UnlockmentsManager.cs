using UnityEngine;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.Managers
{
	/// <summary>
	/// Unlocks levels and the story suit when a level starts, and every suit of a character once
	/// that character has conquered all levels.
	/// </summary>
	public class UnlockmentsManager : MonoBehaviour
	{
		[SerializeField]
		LevelsUnlockedContainer m_levelsUnlocked;
		[SerializeField]
		CharacterSuitsState[] m_characterSuitsStates;
		[SerializeField]
		LevelStadistics[] m_levelStatistics;
		private LevelData m_levelData;

		private void Start()
		{
			m_levelData = GetComponent<LevelManager>().m_levelData;
			TryInitialUnlockments();
		}

		/// <summary>
		///	Tries to update the unlockment state at the begining of a given level.
		/// </summary>
		private void TryInitialUnlockments()
		{
			// Desbloqueo los niveles correspondientes
			m_levelsUnlocked.TryUnlockLevel(m_levelData.m_levelId);
			// Si el nivel desbloquea personajes, desbloqueo el traje de historia
			if (m_levelData.m_unlocksNewCharacter && !m_levelData.m_characterSuitsState.IsSuitUnlocked("Historia"))
			{
				m_levelData.m_characterSuitsState.UnlockSuit("Historia");
				m_levelData.m_characterSuitsState.m_mustAdvertiseUnlockment = true;
			}
		}

		/// <summary>
		///	Tries to update the unlockment state at the end of a given level.
		/// </summary>
		public void TryFinalUnlockments()
		{
			// Each flag stays true only if every listed level has that character's flag; with an
			// empty list all three unlock.
			bool momotaroConquered = true;
			bool dorothyConquered = true;
			bool blancanievesConquered = true;

            // We set the value to indicate if all the levels have been completed with every character.
			for (int i = 0; i < m_levelStatistics.Length; i++)
			{
				if (!m_levelStatistics[i].m_momotaro.Value)
					momotaroConquered = false;

				if (!m_levelStatistics[i].m_dorothy.Value)
					dorothyConquered = false;

				if (!m_levelStatistics[i].m_blancanieves.Value)
					blancanievesConquered = false;
			}

            // Unlockments if levels have been conquered with the correspondent character.
			if (momotaroConquered)
			{
				// Indexes 0, 1 and 2 must match Momotaro, Dorothy and Blancanieves; the Alicia
				// flag is not checked here.
				for (int i = 0; i < m_characterSuitsStates[0].m_suits.Count; i++)
				{
					if (!m_characterSuitsStates[0].m_suits[i].m_unlocked)
					{
						m_characterSuitsStates[0].m_suits[i].m_unlocked = true;
						m_characterSuitsStates[0].m_mustAdvertiseUnlockment = true;
					}
				}
			}

			if (dorothyConquered)
			{
				for (int i = 0; i < m_characterSuitsStates[1].m_suits.Count; i++)
				{
					if (!m_characterSuitsStates[1].m_suits[i].m_unlocked)
					{
						m_characterSuitsStates[1].m_suits[i].m_unlocked = true;
						m_characterSuitsStates[1].m_mustAdvertiseUnlockment = true;
					}
				}
			}

			if (blancanievesConquered)
			{
				for (int i = 0; i < m_characterSuitsStates[2].m_suits.Count; i++)
				{
					if (!m_characterSuitsStates[2].m_suits[i].m_unlocked)
					{
						m_characterSuitsStates[2].m_suits[i].m_unlocked = true;
						m_characterSuitsStates[2].m_mustAdvertiseUnlockment = true;
					}
				}
			}
		}
	}
}
