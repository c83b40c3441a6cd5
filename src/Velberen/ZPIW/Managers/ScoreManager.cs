using System.Collections;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Entities;
using UnityEngine;

namespace Velberen.ZPIW.Managers
{
	/// <summary>
	/// Tracks per-player score and a time-windowed combo multiplier; attacker ids below 1 are
	/// player 1, all others player 2.
	/// </summary>
	public class ScoreManager : MonoBehaviour
	{
		[HideInInspector]
		public static ScoreManager Instance;

		public FloatReference m_multiplierMarginTime;

		public BoolVariable m_isPaused;
		public IntVariable m_currentPlayer1MultiplierValue;
		public IntVariable m_currentPlayer1Score;
		public IntVariable m_currentPlayer2MultiplierValue;
		public IntVariable m_currentPlayer2Score;
		public IntVariable m_currentMaxMultiplierP1;
		public IntVariable m_currentMaxMultiplierP2;
		public FloatVariable m_currentDestructionScore;

		public GameEvent m_updatePlayer1ScoreUI;
		public GameEvent m_updatePlayer2ScoreUI;
		public GameEvent m_finishPlayer1ScoreMultiplier;
		public GameEvent m_finishPlayer2ScoreMultiplier;
		public GameEvent m_updatePlayer1ScoreMultiplierUI;
		public GameEvent m_updatePlayer2ScoreMultiplierUI;

		private int m_bombTotalScore;
		private float m_player1MultiplierSteep;
		private float m_player2MultiplierSteep;
		private float m_bombSteep;
		private bool m_bombScoreActive;
		private bool m_player1MultiplierActive;
		private bool m_player2MultiplierActive;

		private void Start()
		{
			// Other managers call Instance, so calling AddScore before this Start runs fails.
			Instance = this;
			InitializeScore();
		}

		private void InitializeScore()
		{
			m_currentPlayer1Score.Value = 0;
			m_currentPlayer2Score.Value = 0;
			m_currentPlayer1MultiplierValue.Value = 1;
			m_currentPlayer2MultiplierValue.Value = 1;
			// Max multipliers start at 1, while ResultScreenManager resets them to 0 on disable.
			m_currentMaxMultiplierP1.Value = 1;
			m_currentMaxMultiplierP2.Value = 1;
			m_currentDestructionScore.Value = 0;
			m_bombScoreActive = false;
		}

		/// <summary>
		///		Manages the score system.
		///		Includes multiplier popup (player) and score popup (destructibles).
		/// </summary>
		/// <param name="score">Point to add to the score.</param>
		/// <param name="attackerId">Identification number of the attacker.</param>
		/// <param name="enemyTransform">Transform of the destroyed enemy (for target score popup).</param>
		/// <param name="bombDeath">Is this explosion a bomb death.</param>
		/// <remarks>If <paramref name="attackerId"/> is less than 1 , then is Player1.</remarks>
		public void AddScore(int score = 100, int attackerId = 0, Transform enemyTransform = null, bool bombDeath = false)
		{
			// Control del multiplicador
			if (attackerId < 1)
			{
				// The first hit opens a window with multiplier 1; each later hit inside it adds
				// one and restarts the window.
				if (!m_player1MultiplierActive)
					StartMultiplier(attackerId);
				else
					AddMultiplier(attackerId);
			}
			else
			{
				if (!m_player2MultiplierActive)
					StartMultiplier(attackerId);
				else
					AddMultiplier(attackerId);
			}


			if (attackerId < 1)
			{
				// The multiplier is applied after it is updated, so with hits at multipliers 1,2,3
				// a base of 100 gives 100, 200, 300.
				score *= m_currentPlayer1MultiplierValue.Value;
				m_currentPlayer1Score.Value += score;
				m_updatePlayer1ScoreUI.Raise();
			}
			else
			{
				score *= m_currentPlayer2MultiplierValue.Value;
				m_currentPlayer2Score.Value += score;
				m_updatePlayer2ScoreUI.Raise();
			}

			// Popup de Score en la posicion del enemigo destruido
			if (enemyTransform != null && score > 0)
			{
				// Bomb kills are summed and shown as one popup at the first kill's position; each
				// kill restarts the 0.1 s wait.
				if (bombDeath)
				{
					// Situación de muerte por bomba --> Acumulación de puntuación y un solo popup
					m_bombSteep = 0;
					m_bombTotalScore += score;
					if (!m_bombScoreActive)
					{
						m_bombScoreActive = true;
						StartCoroutine(BombScoreCycle(attackerId, enemyTransform.position));
					}
				}
				else
				{
					ScorePopupManager.Instance.ShowScorePopup(score, attackerId, enemyTransform.position);
				}
			}
		}

		/// <summary>
		///		Manages the score system without multipliers.
		///		Includes score popup (destructibles).
		/// </summary>
		/// <param name="score">Point to add to the score.</param>
		/// <param name="attackerId">Identification number of the attacker.</param>
		/// <param name="enemyTransform">Transform of the destroyed enemy (for target score popup).</param>
		/// <remarks>If <paramref name="attackerId"/> is less than 1 , then is Player1.</remarks>
		public void AddScoreWithoutMultiplier(int score = 100, int attackerId = 0, Transform enemyTransform = null, bool bombDeath = false)
		{
			// bombDeath is ignored here, so each call shows its own popup.
			if (attackerId < 1)
			{
				m_currentPlayer1Score.Value += score;
				m_updatePlayer1ScoreUI.Raise();
			}
			else
			{
				m_currentPlayer2Score.Value += score;
				m_updatePlayer2ScoreUI.Raise();
			}

			// Popup de Score en la posicion del enemigo destruido
			if (enemyTransform != null)
			{
				ScorePopupManager.Instance.ShowScorePopup(score, attackerId, enemyTransform.position);
			}
		}

		/// <summary>
		///		Activates multiplier for <paramref name="attackerId"/> player.
		/// </summary>
		/// <param name="attackerId">The id of the player.</param>
		private void StartMultiplier(int attackerId)
		{
			if (attackerId < 1)
			{
				m_player1MultiplierActive = true;
				m_player1MultiplierSteep = 0;
				m_currentPlayer1MultiplierValue.Value = 1;
				StartCoroutine(Player1MultiplierCycle());
			}
			else
			{
				m_player2MultiplierActive = true;
				m_player2MultiplierSteep = 0;
				m_currentPlayer2MultiplierValue.Value = 1;
				StartCoroutine(Player2MultiplierCycle());
			}
		}

		/// <summary>
		///		Add multiplier to <paramref name="attackerId"/> player.
		/// </summary>
		/// <param name="attackerId">The id of player.</param>
		private void AddMultiplier(int attackerId)
		{
			if (attackerId < 1)
			{
				m_player1MultiplierSteep = 0;
				m_currentPlayer1MultiplierValue.Value++;
				m_updatePlayer1ScoreMultiplierUI.Raise();
			}
			else
			{
				m_player2MultiplierSteep = 0;
				m_currentPlayer2MultiplierValue.Value++;
				m_updatePlayer2ScoreMultiplierUI.Raise();
			}
		}

		/// <summary>
		///		Coroutine responsible for running player 1 multiplier cycle.
		/// </summary>
		/// <returns>The Coroutine Enumerator.</returns>
		private IEnumerator Player1MultiplierCycle()
		{
			// Time counts only while unpaused; AddMultiplier resets the counter, stretching the
			// window from the last hit.
			while (m_player1MultiplierSteep < m_multiplierMarginTime.Value)
			{
				m_player1MultiplierSteep += Time.deltaTime;

				yield return new WaitForEndOfFrame();

				while (m_isPaused.Value)
					yield return null;
			}

			// The max is recorded only when the window closes, so a combo still running at level
			// end is not counted.
			if (m_currentPlayer1MultiplierValue.Value > m_currentMaxMultiplierP1.Value)
				m_currentMaxMultiplierP1.Value = m_currentPlayer1MultiplierValue.Value;

			m_currentPlayer1MultiplierValue.Value = 1;
			m_player1MultiplierSteep = 0;
			m_player1MultiplierActive = false;

			// The finish event waits for unpause so the UI does not change while paused.
			while (m_isPaused.Value)
				yield return null;

			m_finishPlayer1ScoreMultiplier.Raise();
			yield return null;
		}

		/// <summary>
		///		Coroutine responsible for running player 2 multiplier cycle.
		/// </summary>
		/// <returns>The Coroutine Enumerator.</returns>
		private IEnumerator Player2MultiplierCycle()
		{
			while (m_player2MultiplierSteep < m_multiplierMarginTime.Value)
			{
				m_player2MultiplierSteep += Time.deltaTime;

				yield return new WaitForEndOfFrame();

				while (m_isPaused.Value)
					yield return null;
			}

			if (m_currentPlayer2MultiplierValue.Value > m_currentMaxMultiplierP2.Value)
				m_currentMaxMultiplierP2.Value = m_currentPlayer2MultiplierValue.Value;

			m_currentPlayer2MultiplierValue.Value = 1;
			m_player2MultiplierSteep = 0;
			m_player2MultiplierActive = false;

			while (m_isPaused.Value)
				yield return null;

			m_finishPlayer2ScoreMultiplier.Raise();
			yield return null;
		}

		/// <summary>
		///		Coroutine responsible for running the bomb score cycle.
		/// </summary>
		/// <param name="attackerId">The id of player.</param>
		/// <param name="enemyPosition">Position of the destroyed enemy (for score target popup).</param>
		/// <returns>The Coroutine Enumerator.</returns>
		private IEnumerator BombScoreCycle(int attackerId, Vector3 enemyPosition)
		{
			// MARGEN ARBITRARIO PARA CONTROLAR MEJOR LAS EXPLOSIONES
			while (m_bombSteep < 0.1f)
			{
				m_bombSteep += Time.deltaTime;
				yield return null;
			}

			ScorePopupManager.Instance.ShowScorePopup(m_bombTotalScore, attackerId, enemyPosition);

			m_bombTotalScore = 0;
			m_bombScoreActive = false;

			yield return null;
		}
	}
}
