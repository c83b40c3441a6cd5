/*
 * Rolls a random chance against the item's percentage, clamped to 0–100 at Start. On success it
 * takes the item from the object pool, places it at this spawner and launches it toward a player.
 */
using PelvaNix;
using UnityEngine;

namespace Velberen.ZPIW.Entities {
	public class ItemSpawner : MonoBehaviour {
		public Item m_item;

        private float m_probabilidadAparicion;

        private void Start() {
           	m_probabilidadAparicion = Mathf.Clamp(m_item.m_probabilidadAparicion.Value, 0f, 100f);
        }

        /// <summary>
        /// Disabling the spawner makes one roll for player 0.
        /// </summary>
        private void OnDisable() {
			SpawnItem(0);
		}

		public void SpawnItem(int playerId) {
			// tiro el "dado" por si corresponde el spawn
			float actualProb = (Random.value * 99);
            Debug.Log("Tiro el dadito: "+actualProb);
			if (actualProb < m_probabilidadAparicion) {
				GameObject newItem = ObjectPoolingManager.Instance.GetObject(m_item.gameObject);
				newItem.transform.position = gameObject.transform.position;

				newItem.GetComponent<Item>().InstantiateItem(playerId);
			}

		}
	}
}
