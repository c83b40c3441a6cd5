/*
 * Computes each player's end-of-level score, shows it through the result screen, and records level
 * bests and unlocks. SetResultScore reads the int, bool and float variables filled in during play
 * and turns the remaining time and the destruction into bonuses. It hands the time bonus to the
 * UI, starts the UI sequence and then calls RegisterStadistics. That method keeps only best values
 * in the level statistics, adds the run's score to the match score, flags which conqueror
 * characters were used and asks the unlockments component to re-check suit unlocks. OnDisable
 * zeroes the per-level counters afterwards.
 */
using UnityEngine;
using PelvaNix;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.UI;
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Managers
{
	public class ResultScreenManager : MonoBehaviour
	{
		public ResultScreenUI m_resultScreenUi;

		public IntVariable m_matchGameCurrentScore;
		public IntVariable m_currentMaxMultiplierP1;
		public IntVariable m_currentMaxMultiplierP2;
		public IntVariable m_currentScoreP1;
		public IntVariable m_currentScoreP2;
		public IntVariable m_currentDestructionPercentageP1;
		public IntVariable m_currentDestructionPercentageP2;
		public IntVariable m_maxDestructibleElementsInScene;
		public IntVariable m_currentDestroyedDestructibleElementsP1;
		public IntVariable m_currentDestroyedDestructibleElementsP2;

		public BoolVariable m_player1IsDead;
		public BoolVariable m_player2IsDead;

		public FloatVariable m_currentTimer;

        public LevelStadistics m_levelStadistics;

		private UnlockmentsManager m_unlockmentsManager;
		private GlobalGameStats m_globalGameStats;
		private float m_totalScoreP1;
		private float m_totalScoreP2;
		private float m_timeBonus;
		private float m_destructionBonusP1;
		private float m_destructionBonusP2;
		private float m_destructionPercentageP1;
		private float m_destructionPercentageP2;
		/// <summary>
		/// Points for each whole second left on the timer; the result is then multiplied again by
		/// each player's best multiplier.
		/// </summary>
		private const int ScoreForSecond = 100;
		/// <summary>
		/// Bonus at 100% destruction; the bonus scales linearly with the rounded percentage, so 75%
		/// gives 7500.
		/// </summary>
		private const int MaxDestructionScore = 10000;

		private void Awake()
		{
			// Inicializamos la UI de resultado
			m_resultScreenUi.InitializeResultScreenUI();
			// Activamos la UI de resultado
			m_resultScreenUi.gameObject.SetActive(true);
			// Inicializamos las variables
			m_globalGameStats = GetComponent<LevelManager>().m_globalGameStats;
			// LevelManager and UnlockmentsManager are read from this same GameObject, and
			// RegisterStadistics needs both, so it can only run after Awake.
			m_unlockmentsManager = GetComponent<UnlockmentsManager>();
		}

		/// <summary>
		/// Zeroes the per-level counters so a later level does not start from this level's
		/// destruction, score or multiplier values; the timer and the death flags are left
		/// unchanged.
		/// </summary>
		private void OnDisable()
		{
			// Reseteamos las variables
			m_maxDestructibleElementsInScene.Value = 0;
			m_currentMaxMultiplierP1.Value = 0;
			m_currentMaxMultiplierP2.Value = 0;
			m_currentDestroyedDestructibleElementsP1.Value = 0;
			m_currentDestroyedDestructibleElementsP2.Value = 0;
			m_currentScoreP1.Value = 0;
			m_currentScoreP2.Value = 0;
			m_currentDestructionPercentageP1.Value = 0;
			m_currentDestructionPercentageP2.Value = 0;
		}

		/// <summary>
		/// Worked example: a timer of 12.6 rounds to 13, giving a time bonus of 1300. A player with
		/// score 5000, best multiplier 4 and 30 of 40 elements destroyed reaches 75%, a destruction
		/// bonus of 7500 and a total of 5000 + 4 × 1300 + 7500 = 17700. A dead player's fields are
		/// not recomputed.
		/// </summary>
		public void SetResultScore()
		{
			// Desactivamos el pausado cuando se activa la animacion de resultado
			GetComponent<PauseManager>().m_pauseAllowed.Value = false;
			// Redondeamos el tiempo actual a entero, se aplica el ratio de puntuacion por segundo sobrante
			// y se calcula el bono a partir del tiempo restante
			m_timeBonus = Mathf.Round(m_currentTimer.Value) * ScoreForSecond;
			// If the scene has zero destructibles, the divisor is taken as one before the clamp,
			// and the result follows Unity's clamp of that value.
			if (!m_player1IsDead.Value)
			{
				// Se calcula el porcentaje de destruccion
				m_destructionPercentageP1 =
					Mathf.Clamp((float) m_currentDestroyedDestructibleElementsP1.Value / Mathf.Max(1, m_maxDestructibleElementsInScene.Value) * 100, 0, 100);
				// Se redondea el porcentaje
				m_currentDestructionPercentageP1.Value = Mathf.RoundToInt(m_destructionPercentageP1);
				// Se calcula el bono de destruccion
				m_destructionBonusP1 = m_currentDestructionPercentageP1.Value / 100f * MaxDestructionScore;
				// Se calcula el total
				m_totalScoreP1 = m_currentScoreP1.Value + m_currentMaxMultiplierP1.Value * m_timeBonus + m_destructionBonusP1;
			}

			// Player 2's totals are computed only when player 2 is alive and the game is in
			// multiplayer; otherwise those fields keep whatever value they already held.
			if (!m_player2IsDead.Value && GetComponent<LevelManager>().m_globalGameStats.m_inMultiplayerMode.Value)
			{
				// Se calcula el porcentaje de destruccion P2
				m_destructionPercentageP2 =
					Mathf.Clamp((float) m_currentDestroyedDestructibleElementsP2.Value / Mathf.Max(1, m_maxDestructibleElementsInScene.Value) * 100, 0, 100);
				// Se redondea el porcentaje P2
				m_currentDestructionPercentageP2.Value = Mathf.RoundToInt(m_destructionPercentageP2);
				// Se calcula el bono de destruccion P2
				m_destructionBonusP2 = m_currentDestructionPercentageP2.Value / 100f * MaxDestructionScore;
				// Se calcula el total P2
				m_totalScoreP2 = m_currentScoreP2.Value + m_currentMaxMultiplierP2.Value * m_timeBonus + m_destructionBonusP2;
			}

			// The time bonus is handed to the UI before the sequence starts so the animation has
			// its target, and the statistics are stored only after the sequence has been launched.
			m_resultScreenUi.m_targetTimeBonus = m_timeBonus;
			// Se activa el cálculo del resultado dentro de la UI de resultado
			m_resultScreenUi.gameObject.SetActive(true);
			m_resultScreenUi.StartResultScreenSequence();
			// Guardamos resultados
			RegisterStadistics();
		}

		/// <summary>
		/// Shown as an inspector button, so it can also be run by hand; it then works from whatever
		/// totals and percentages SetResultScore last left in the fields.
		/// </summary>
		[Button("Registrar estadísticas de nivel")]
		public void RegisterStadistics()
		{
			// Store as max Combo and destruction percentage values
			if (!m_globalGameStats.m_inMultiplayerMode.Value)
			{
				// Each record is written only when the new value beats the stored one, so records
				// never go down.
				if (m_currentMaxMultiplierP1.Value > m_levelStadistics.m_maxCombo.Value)
				{
					m_levelStadistics.m_maxCombo.ConstantValue = m_currentMaxMultiplierP1.Value;
				}

				// The unrounded percentage is stored, for example 74.6 rather than the 75 held in
				// the int variable.
				if (m_destructionPercentageP1 > m_levelStadistics.m_maxDestructionPercentage.Value)
				{
					m_levelStadistics.m_maxDestructionPercentage.ConstantValue = m_destructionPercentageP1;
				}

				if (m_totalScoreP1 > m_levelStadistics.m_maxTotalScore.Value)
				{
					m_levelStadistics.m_maxTotalScore.ConstantValue = m_totalScoreP1;
				}

				// Update score
				m_matchGameCurrentScore.Value += Mathf.RoundToInt(m_totalScoreP1);
			}
			else
			{
				// The multiplayer combo is player 2's value when player 2 is alive and either has
				// the higher multiplier or player 1 is dead; otherwise player 1's value stays. For
				// example, P1 dead with 3 and P2 alive with 2 gives 2.
				int m_maxCurrentMaxMultiplierMultiplayer = m_currentMaxMultiplierP1.Value;
				if (m_currentMaxMultiplierP2.Value > m_currentMaxMultiplierP1.Value || m_player1IsDead.Value)
				{
					if (!m_player2IsDead.Value)
					{
						m_maxCurrentMaxMultiplierMultiplayer = m_currentMaxMultiplierP2.Value;
					}
				}

				if (m_maxCurrentMaxMultiplierMultiplayer > m_levelStadistics.m_maxCombo.Value)
				{
					m_levelStadistics.m_maxCombo.ConstantValue = m_maxCurrentMaxMultiplierMultiplayer;
				}

				// Applies the same choice as the combo to the destruction percentage.
				float m_totalDestructionPercentage = m_destructionPercentageP1;
				if (m_destructionPercentageP2 > m_destructionPercentageP1 || m_player1IsDead.Value)
				{
					if (!m_player2IsDead.Value)
					{
						m_totalDestructionPercentage = m_destructionPercentageP2;
					}
				}

				if (m_totalDestructionPercentage > m_levelStadistics.m_maxDestructionPercentage.Value)
				{
					m_levelStadistics.m_maxDestructionPercentage.ConstantValue = m_totalDestructionPercentage;
				}

				// Dead players' totals are subtracted out, so P1 1200 and P2 800 with P1 dead
				// gives 800.
				float m_totalFullScore = m_totalScoreP1 + m_totalScoreP2;
				if (m_player1IsDead.Value)
				{
					m_totalFullScore -= m_totalScoreP1;
				}
				if (m_player2IsDead.Value)
				{
					m_totalFullScore -= m_totalScoreP2;
				}

				if (m_totalFullScore > m_levelStadistics.m_maxTotalScoreMultiplayer.Value)
				{
					m_levelStadistics.m_maxTotalScoreMultiplayer.ConstantValue = m_totalFullScore;
				}

				// Update score
				m_matchGameCurrentScore.Value += Mathf.RoundToInt(m_totalFullScore);
			}

			// Conquerors must be flagged before TryFinalUnlockments, which reads those flags
			// across all level statistics to decide suit unlocks.
			RegisterConquerors();
			m_unlockmentsManager.TryFinalUnlockments();
		}

		/// <summary>
		/// Matches the character asset names by substring, so any name containing a listed name
		/// counts; in multiplayer either player's character counts. Flags are only ever set to true
		/// here, never cleared.
		/// </summary>
		private void RegisterConquerors()
		{
            string[] conquerorsArray =
			{
				"Momotaro",
                "Dorothy",
                "Alicia",
                "Blancanieves"
            };
			bool hasPlayedWithConqueror = false;

            for (int i = 0; i < conquerorsArray.Length; i++)
			{
                hasPlayedWithConqueror = m_globalGameStats.m_player1Character.name.Contains(conquerorsArray[i]);

                if(m_globalGameStats.m_inMultiplayerMode.Value)
				{
                    hasPlayedWithConqueror = (m_globalGameStats.m_player1Character.name.Contains(conquerorsArray[i]) || m_globalGameStats.m_player2Character.name.Contains(conquerorsArray[i]));
				}
                    
                if (hasPlayedWithConqueror)
                {
                    // The matched list entry selects which conqueror flag in the level statistics
                    // is set.
                    if (conquerorsArray[i].Equals("Momotaro"))
                    {
                        m_levelStadistics.m_momotaro.Value = true;
                    }
                    else if (conquerorsArray[i].Equals("Dorothy"))
                    {
                        m_levelStadistics.m_dorothy.Value = true;
                    }
                    else if (conquerorsArray[i].Equals("Alicia"))
                    {
                        m_levelStadistics.m_alicia.Value = true;
                    }
                    else if (conquerorsArray[i].Equals("Blancanieves"))
                    {
                        m_levelStadistics.m_blancanieves.Value = true;
                    }
                }
            }
		}
	}
}
