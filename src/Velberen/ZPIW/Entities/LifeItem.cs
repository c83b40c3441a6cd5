using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Managers;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Entities {
	public class LifeItem : Item {

		[FoldoutGroup("Life Item")]
		public IntVariable m_player1CurrentHealth;

		[FoldoutGroup("Life Item")]
		public IntVariable m_player2CurrentHealth;

		[FoldoutGroup("Life Item")]
		public GameEvent m_player1AddHealth;

		[FoldoutGroup("Life Item")]
		public GameEvent m_player2AddHealth;

		protected override void GetItem(GameObject player, int playerId) {
			//Frenamos la corrutina de tiempo de vida si es que está corriendo
			if (m_lifetimeCoroutine != null) {
				// Stops the countdown so the item cannot expire after being taken.
				StopCoroutine(m_lifetimeCoroutine);
			}

			if (playerId < 1) {
				// Health rises by one with no cap checked here.
				m_player1CurrentHealth.Value++;
				// El event que aumenta la barra de HP
				m_player1AddHealth.Raise();
			} else {
				m_player2CurrentHealth.Value++;
				// El event que aumenta la barra de HP
				m_player2AddHealth.Raise();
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

			//Tutorial Item
			if (GetComponent<TutorialItem> () != null) {
				// Tutorial items are turned off on pickup as well as on expiry.
				GetComponent<TutorialItem> ().DisableTutorialItem ();
			}

			//Apago el item
			gameObject.SetActive(false);
		}
	}
}
