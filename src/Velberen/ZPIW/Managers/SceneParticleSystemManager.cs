/*
 * Spawns environment particle effects described by a container and tracks particle instances for
 * pausing. InitializeManager must run first: it sets the static instance, creates both lists and
 * spawns every entry that has no start trigger. NotifyDestructibleElementDeath then starts the
 * effects tied to a destroyed element's name, and stops earlier spawns whose prefab name matches.
 * PauseAll and ResumeAll act on the separately registered instances.
 */
using System.Collections.Generic;
using PelvaNix;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using UnityEngine;

namespace Velberen.ZPIW.Managers
{
	public class SceneParticleSystemManager : MonoBehaviour
	{
		/// <summary>
		/// Set by InitializeManager rather than by a Unity callback, so it stays null until that
		/// method has run.
		/// </summary>
		[HideInInspector]
		public static SceneParticleSystemManager Instance;
		public SceneParticleSystemContainer m_particleSystemContainer;
		/// <summary>
		/// Holds only the effects this manager spawned from the container; they are looked up later
		/// by prefab name so they can be stopped.
		/// </summary>
		private List<GameObject> m_environmentParticleSystems;
		public List<ParticleSystemInstance> m_particleSystemsInstancesInScene;

		public void InitializeManager()
		{
			Instance = this;
			m_environmentParticleSystems = new List<GameObject>();
			m_particleSystemsInstancesInScene = new List<ParticleSystemInstance>();

			// Entries with no start trigger name are spawned at once; the rest wait for
			// NotifyDestructibleElementDeath.
			for (int i = 0; i < m_particleSystemContainer.m_sceneParticleSystems.Length; i++)
			{
				if (string.IsNullOrEmpty(m_particleSystemContainer.m_sceneParticleSystems[i].m_iniciarAlDestruirObjeto))
				{
					InstantiateParticleSystem(m_particleSystemContainer.m_sceneParticleSystems[i].m_fichero,
						m_particleSystemContainer.m_sceneParticleSystems[i].m_posicion);
				}
			}
		}

		public void NotifyDestructibleElementDeath(string elementName)
		{
			foreach (SceneParticleSystem _sceneParticleSystem in m_particleSystemContainer.m_sceneParticleSystems)
			{
				// One destroyed element can both start some effects and stop others, and several
				// entries may name the same element.
				if (elementName.Equals(_sceneParticleSystem.m_iniciarAlDestruirObjeto))
				{
					InstantiateParticleSystem(_sceneParticleSystem.m_fichero, _sceneParticleSystem.m_posicion);
				}

				if (elementName.Equals(_sceneParticleSystem.m_finalizarAlDestruirObjeto))
				{
					for (int i = 0; i < m_environmentParticleSystems.Count; i++)
					{
						// This name match relies on InstantiateParticleSystem stripping the clone
						// suffix, so every live spawn of that prefab is stopped.
						if (_sceneParticleSystem.m_fichero.name.Equals(m_environmentParticleSystems[i].name))
						{
							m_environmentParticleSystems[i].GetComponent<ParticleSystemInstance>().DisableParticles();
							m_environmentParticleSystems.Remove(m_environmentParticleSystems[i]);
							// Steps back so the element shifted into slot i by the removal is not
							// skipped.
							i--;
						}
					}
				}
			}
		}

		private void InstantiateParticleSystem(GameObject sceneParticleSystem, Vector3 position)
		{
			GameObject instance = ObjectPoolingManager.Instance.GetObject(sceneParticleSystem,true);
			ParticleSystemInstance psInstance = instance.GetComponent<ParticleSystemInstance>();
			instance.GetComponent<ParticleSystemInstance>().m_looping = true;
			// Cuts the name at the first '(' so an instance named like 'Smoke(Clone)' becomes
			// 'Smoke' and matches its prefab's name.
			instance.name = instance.name.Split('(')[0];
			instance.transform.position = position;
			m_environmentParticleSystems.Add(instance);
		}

		public void RegisterInstance(ParticleSystemInstance instance)
		{
			m_particleSystemsInstancesInScene.Add(instance);
		}

		public void UnregisterInstance(ParticleSystemInstance instance)
		{
			m_particleSystemsInstancesInScene.Remove(instance);
		}

		public void PauseAll()
		{
			// Only instances added through RegisterInstance are paused or resumed, not the
			// environment list.
			for (int i = 0; i < m_particleSystemsInstancesInScene.Count; i++)
				m_particleSystemsInstancesInScene[i].Pause();
		}

		public void ResumeAll()
		{
			for (int i = 0; i < m_particleSystemsInstancesInScene.Count; i++)
				m_particleSystemsInstancesInScene[i].Resume();
		}
	}
}
