/*
 * Holds the names of spawners that this object starts and stops on its EnemySpawner. SetActivators
 * is the trigger. It removes the component from the spawner's m_destructibleActivators, then sends
 * each activation name to OnActivatorTriggered. It sends the deactivation names to
 * OnDesactivatorTriggered only once, guarded by m_alreadyDeactivate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
	public class DestructibleActivator : MonoBehaviour
	{
		public List<string>					m_spawnersToActivate;

		public List<string>       		   m_spawnersToDesActivate;

		public PelvaNix.Managers.EnemySpawner m_enemySpawner;

		/// <summary>
		/// Not saved with the scene. ActivatorsAssigner uses it to decide whether to clear the
		/// activation list on the first assignment.
		/// </summary>
		[NonSerialized] [HideInInspector]
		public bool							m_isAsigned;

		/// <summary>
		/// Set by CheckDesActivators after it sends at least one name. It blocks repeat
		/// deactivation calls through SetActivators.
		/// </summary>
		[NonSerialized] [HideInInspector]
		public bool							m_alreadyDeactivate;

		public void SetActivators()
		{
			// Unregisters before notifying the spawner, so this component is no longer in the
			// spawner's list during the OnActivatorTriggered calls.
			m_enemySpawner.m_destructibleActivators.Remove(this);
			CheckActivators();
			if(!m_alreadyDeactivate)
            {
				CheckDesActivators();
			}
		}

		public void RegisterInEnemySpawner()
		{
			m_enemySpawner.m_destructibleActivators.Add(this);
		}

		private void CheckActivators()
		{
            if (m_spawnersToActivate == null)
                return;
			if (m_spawnersToActivate.Count < 1)
				return;

			for (int i = 0; i < m_spawnersToActivate.Count; ++i)
			{
				m_enemySpawner.OnActivatorTriggered(m_spawnersToActivate[i]);
			}
		}

		public void CheckDesActivators()
		{
            if (m_spawnersToDesActivate == null)
                return;
			if (m_spawnersToDesActivate.Count < 1)
				return;

			for (int i = 0; i < m_spawnersToDesActivate.Count; ++i)
			{
				m_enemySpawner.OnDesactivatorTriggered(m_spawnersToDesActivate[i]);
			}
			// Only reached when the list has entries. With a null or empty list the flag stays
			// false, and later calls simply return again.
			m_alreadyDeactivate = true;
		}

		/// <summary>
		/// Creates the list on first use and ignores names already present. Adding "SpawnerA" twice
		/// leaves a single entry.
		/// </summary>
		public void AddSpawnerToActivate(string spawnerName)
		{
			if (string.IsNullOrEmpty(spawnerName))
			{
				Debug.LogError("estoy intentando añadir un null!");
				return;
			}

			if(m_spawnersToActivate == null)
            {
				m_spawnersToActivate = new List<string>();
			}
			if(!m_spawnersToActivate.Contains(spawnerName))
			{
				m_spawnersToActivate.Add(spawnerName);
			}
		}

		public void AddSpawnerToDesActivate(string spawnerName)
		{
			if (string.IsNullOrEmpty(spawnerName))
			{
				Debug.LogError("estoy intentando añadir un null!");
				return;
			}

			if (m_spawnersToDesActivate == null)
            {
				m_spawnersToDesActivate = new List<string>();
			}
			if (!m_spawnersToDesActivate.Contains(spawnerName))
			{
				m_spawnersToDesActivate.Add(spawnerName);
			}
		}
	}
}
