/*
 * Links scene objects to enemy spawners by name, run from two Odin inspector buttons. Each button
 * walks every group and spawner in the assigned EnemySpawner's data. It splits the spawner's
 * comma-separated activator or deactivator field into names and finds each name as a scene object.
 * The helper adds a DestructibleActivator to that object if it lacks one, appends the spawner's
 * name to the right list and points the component at the same EnemySpawner. Names that match no
 * object are collected without duplicates and reported in one warning at the end of the run.
 */
using System.Collections.Generic;
using UnityEngine;

using PelvaNix.Managers;
using Sirenix.OdinInspector;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.Entities
{
    public class ActivatorsAssigner : MonoBehaviour
    {
        public EnemySpawner m_spawner;
        /// <summary>
        /// Scratch arrays overwritten for each spawner. They only hold the split result of the
        /// spawner currently being processed.
        /// </summary>
        string[] m_activadores;
        string[] m_desactivadores;
        /// <summary>
        /// Missing-name lists are rebuilt at the start of each button run. SetSpawner and
        /// SetSDespawner add to them, so those helpers need the matching button method to have
        /// created the list first.
        /// </summary>
        List<string> m_missingActivators;
        List<string> m_missingDeactivators;

        [Button("Assign activators", ButtonSizes.Large)]
        public void Assign()
        {
            m_missingActivators = new List<string>();
            foreach(EnemyGroup enemyGroup in m_spawner.m_spawnerData.m_groups)
            {
                UnityEngine.Debug.Log("Voy por el grupo " + enemyGroup.m_name);
                foreach (SpawnerInstance spawner in enemyGroup.m_spawners)
                {
                    UnityEngine.Debug.Log("spawner " + spawner.m_name);
                    // Spawners with no activator text or no name are skipped. Without a name there
                    // is nothing to add to an activator's list.
                    if (string.IsNullOrEmpty(spawner.m_activador))
                        continue;
                    if (string.IsNullOrEmpty(spawner.m_name))
                        continue;

                    // Split does not trim. "DoorA,CrateB" calls SetSpawner for "DoorA" and
                    // "CrateB", but "DoorA, CrateB" looks up " CrateB" with its leading space.
                    m_activadores = spawner.m_activador.Split(',');
                    UnityEngine.Debug.Log("los activadores que tiene este spawner son: " + m_activadores.Length);
                    for (int i = 0; i < m_activadores.Length; ++i)
                    {
                        UnityEngine.Debug.Log("asigno el " + spawner.m_name + " al activador " + m_activadores[i]);
                        SetSpawner(m_activadores[i], spawner.m_name);
                    }
                }
            }

            // Builds one warning listing every unmatched name, each followed by a comma and a
            // newline. The header is logged even when nothing is missing.
            string debug = "---MISSING ACTIVATORS---\n";
            foreach(string missing in m_missingActivators)
            {
                debug += (missing + ",\n");
            }
            UnityEngine.Debug.LogWarning(debug);
        }

        [Button("Assign desactivators", ButtonSizes.Large)]
        public void Assigndesactivators()
        {
            m_missingDeactivators = new List<string>();
            foreach (EnemyGroup enemyGroup in m_spawner.m_spawnerData.m_groups)
            {
                UnityEngine.Debug.Log("Voy por el grupo " + enemyGroup.m_name);
                foreach (SpawnerInstance spawner in enemyGroup.m_spawners)
                {
                    UnityEngine.Debug.Log("spawner " + spawner.m_name);
                    if (string.IsNullOrEmpty(spawner.m_desactivador))
                        continue;
                    if (string.IsNullOrEmpty(spawner.m_name))
                        continue;

                    // Same parsing as Assign. Each name here goes to the deactivation list through
                    // SetSDespawner.
                    m_desactivadores = spawner.m_desactivador.Split(',');
                    for (int i = 0; i < m_desactivadores.Length; ++i)
                    {
                        UnityEngine.Debug.Log("asigno el " + spawner.m_name + " al activador " + m_desactivadores[i]);
                        SetSDespawner(m_desactivadores[i], spawner.m_name);
                    }
                }
            }

            string debug = "---MISSING DEACTIVATORS---\n";
            foreach (string missing in m_missingDeactivators)
            {
                debug += (missing + ",\n");
            }
            UnityEngine.Debug.LogWarning(debug);
        }

        /// <summary>
        /// Looks up the object by exact name with GameObject.Find, so the object must be active in
        /// the loaded scene. Several spawners can share one activator; each call appends one more
        /// spawner name to it.
        /// </summary>
        void SetSpawner(string activatorName, string spawnerName)
        {
            GameObject activator = GameObject.Find(activatorName);
            if (activator != null)
            {
                if(activator.GetComponent<DestructibleActivator>() == null)
                {
                    activator.AddComponent<DestructibleActivator>();
                }

                // m_isAsigned is not serialized, so it starts false on any fresh instance. The
                // first spawner reaching this activator then clears the saved activation list, and
                // later spawners in the same session append to it. A second press without a reload
                // keeps the flag set, so nothing is cleared and duplicates are filtered by
                // AddSpawnerToActivate.
                if (activator.GetComponent<DestructibleActivator>().m_isAsigned == false)
                {
                    activator.GetComponent<DestructibleActivator>().m_isAsigned = true;
                    if(activator.GetComponent<DestructibleActivator>().m_spawnersToActivate != null)
                    {
                        activator.GetComponent<DestructibleActivator>().m_spawnersToActivate.Clear();
                    }
                }
                activator.GetComponent<DestructibleActivator>().AddSpawnerToActivate(spawnerName);
                activator.GetComponent<DestructibleActivator>().m_enemySpawner = m_spawner;
            }
            else
            {
                // A missing object is logged once per occurrence but recorded once per name in the
                // summary list.
                UnityEngine.Debug.LogError("NO SE HA ENCONTRADO EL ACTIVADOR: " + activatorName + " habrá que cambiar el nombre a mano");
                if (!m_missingActivators.Contains(activatorName))
                {
                    m_missingActivators.Add(activatorName);
                }
            }
        }

        void SetSDespawner(string desActivatorName, string spawnerName)
        {
            GameObject desActivator = GameObject.Find(desActivatorName);
            if (desActivator != null)
            {
                if (desActivator.GetComponent<DestructibleActivator>() == null)
                {
                    desActivator.AddComponent<DestructibleActivator>();
                }

                // The flag is set here but the deactivation list is never cleared. Entries already
                // saved on the component stay, and new names are appended only if not already
                // present.
                if (desActivator.GetComponent<DestructibleActivator>().m_isAsigned == false)
                {
                    desActivator.GetComponent<DestructibleActivator>().m_isAsigned = true;
                }
                desActivator.GetComponent<DestructibleActivator>().AddSpawnerToDesActivate(spawnerName);
                desActivator.GetComponent<DestructibleActivator>().m_enemySpawner = m_spawner;
            }
            else
            {
                UnityEngine.Debug.LogError("NO SE HA ENCONTRADO EL ACTIVADOR: " + desActivatorName + " habrá que cambiar el nombre a mano");
                if (!m_missingDeactivators.Contains(desActivatorName))
                {
                    m_missingDeactivators.Add(desActivatorName);
                }
            }
        }    
    }
}
