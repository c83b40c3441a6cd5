/*
 * Pickup that grants one extra continue for the current game mode, story or arcade. The counter is
 * picked by mode, not by player. It then plays the pickup particles and sound, awards the
 * collector its score, and deactivates itself.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Entities {
	public class ContinueItem : Item {

		[FoldoutGroup("Life Item")]
		public GlobalGameStats m_globalGameStats;

		[FoldoutGroup("Life Item")]
		public IntVariable m_currentStoryContinues;

		[FoldoutGroup("Life Item")]
		public IntVariable m_currentArcadeContinues;

		protected override void GetItem(GameObject player, int playerId) {
			//Frenamos la corrutina de tiempo de vida si es que está corriendo
			if (m_lifetimeCoroutine != null) {
				StopCoroutine(m_lifetimeCoroutine);
			}

			// Only story and arcade modes are handled; in any other mode no continue is added, but
			// particles, sound and score still happen.
			if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia) {
                m_currentStoryContinues.Value++;
            } else if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Arcade) {
				m_currentArcadeContinues.Value++;
			}

			//Particulas
			if (m_getItemParticles != null) {
				GameObject effect = ObjectPoolingManager.Instance.GetObject(m_getItemParticles);
				effect.transform.position = transform.position;
				effect.transform.rotation = Quaternion.identity;
			}

			//Audio
			if (m_getItemAudioData != null) {
				AudioManager.Instance.Play(this, m_getItemAudioData);
			}

			//Puntaje
			ScoreManager.Instance.AddScoreWithoutMultiplier(m_score.Value, playerId, transform);

			//Apago el item
			gameObject.SetActive(false);
		}
	}
}
