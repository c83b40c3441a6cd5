/*
 * Pickup that, when collected, adds the configured amount to the collecting player's Ammo and
 * raises that player's UI update event. It then plays the pickup particles and sound, awards its
 * score without the multiplier, and deactivates itself.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Entities {
	public class AmmoItem : Item {

		[FoldoutGroup("Ammo Item")]
		public Ammo m_player1Ammo;

		[FoldoutGroup("Ammo Item")]
		public Ammo m_player2Ammo;

		[FoldoutGroup("Ammo Item")]
		public GameEvent m_player1AmmoUiUpdateEvent;

		[FoldoutGroup("Ammo Item")]
		public GameEvent m_player2AmmoUiUpdateEvent;

		[FoldoutGroup("Ammo Item")]
		public IntReference m_amount;

		protected override void GetItem(GameObject player, int playerId) {
			//Frenamos la corrutina de tiempo de vida si es que está corriendo
			if (m_lifetimeCoroutine != null) {
				StopCoroutine(m_lifetimeCoroutine);
			}

			// Player ids below 1 (player 1 is 0) count as player 1; any other id, including 2 or
			// more, goes to player 2.
			if (playerId < 1) {
				m_player1Ammo.AddAmmo(m_amount.Value);
				m_player1AmmoUiUpdateEvent.Raise();
			} else {
				m_player2Ammo.AddAmmo(m_amount.Value);
                m_player2AmmoUiUpdateEvent.Raise();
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
