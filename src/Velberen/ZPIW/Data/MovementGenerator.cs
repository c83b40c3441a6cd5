/*
 * Builds and holds enemy spawn data parsed from text. SetData turns each data group into an
 * EnemyGroup, which turns its entries into SpawnerInstance objects sorted by start time.
 * MakeVectors then splits each spawner's comma-separated activator and deactivator names into
 * arrays. The SpawnerInstance checks compare those arrays with the names of DestructibleActivator
 * objects in a list, so MakeVectors must run again whenever the name strings change.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Velberen;
using PelvaNix;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using Sirenix.OdinInspector;
using System;

namespace Velberen.ZPIW.Data
{
	public class EnemyGenerator : ScriptableObject
	{
		//Segundo desde el que empiezan a contarse los grupos
		public float m_segundoInicial;
		//Grupos
		[ListDrawerSettings(ShowPaging = true, NumberOfItemsPerPage=1, Expanded=false)]
		public EnemyGroup [] m_groups;

		/// <summary>
		/// Also callable from an inspector button; a spawner whose activator or deactivator string
		/// is empty keeps whatever array it already had.
		/// </summary>
		[Button("CreateAnimators vectors", ButtonSizes.Small)]
		public void MakeVectors()
		{
			foreach(EnemyGroup grupo in m_groups)
			{
				foreach (SpawnerInstance spawn in grupo.m_spawners)
				{
					CreateStringsVectors(spawn);
				}
			}
		}

		private void CreateStringsVectors(SpawnerInstance spawn)
		{
			if(!string.IsNullOrEmpty(spawn.m_activador))
			{
				// Split does no trimming: "A,B" gives "A" and "B", but "A, B" gives "A" and " B",
				// and " B" will never equal an object name.
				spawn.m_activadores = new string[spawn.m_activador.Split(new char[] {','} ).Length];
				spawn.m_activadores = spawn.m_activador.Split(new char[] {','} );
			}
			if(!string.IsNullOrEmpty(spawn.m_desactivador))
			{
				spawn.m_desactivadores = new string[spawn.m_desactivador.Split(new char[] {','} ).Length];
				spawn.m_desactivadores = spawn.m_desactivador.Split(new char[] {','} );
			}
		}

		public void SetData(GeneradoresData data)
		{
			// Invariant culture makes "2.5" parse as 2.5 under any locale; malformed text throws a
			// FormatException.
			m_segundoInicial = float.Parse(data.m_segundoInicial, CultureInfo.InvariantCulture.NumberFormat);
			m_groups = new EnemyGroup[data.m_grupos.Length];
			for (int i = 0; i < m_groups.Length; i++)
			{
				m_groups[i] = new EnemyGroup(data.m_grupos[i]);
			}
			MakeVectors();
		}
	}

	#region EnemyGroup Class
	[System.Serializable]
	public class EnemyGroup
	{
		public string m_name;
		public int m_enemyGroupIndex;
		public bool m_executeOnlyOneTime;
		public bool m_waitForAllActivatorsDestroyed;
		public bool m_bloqueadoPorDestructible;
		public string m_elementDestroyWhenPass;
		public bool m_pasaDirectamente;

		[ListDrawerSettings(ShowPaging = true, NumberOfItemsPerPage=1, Expanded=false)]
		public SpawnerInstance []m_spawners;

		public EnemyGroup(Grupo grupo)
		{
			m_name = grupo.m_nombre;
			// Only the exact lowercase text "true" sets this flag; the other group settings keep
			// their default values.
			m_executeOnlyOneTime = grupo.m_ejecutarSoloUnaVez == "true";
			List<SpawnerInstance> spawnersTemp = new List<SpawnerInstance>();
			// With no entries in the data, the group gets an empty spawner array, never null.
			if(grupo.m_generadores != null)
			{
				for (int i = 0; i < grupo.m_generadores.Length; i++)
				{
					spawnersTemp.Add(new SpawnerInstance(grupo.m_generadores[i]));
				}
                // Sorts ascending by m_time; List.Sort is not stable, so spawners with equal times
                // may end up in any order.
                spawnersTemp.Sort((spawner1, spawner2) => spawner1.m_time.CompareTo(spawner2.m_time));
			}
			m_spawners = spawnersTemp.ToArray();
		}
	}
	#endregion

	#region SpawnerInstance Class
	[System.Serializable]
	public class SpawnerInstance
	{
		[TitleAttribute("$m_name", null, TitleAlignments.Centered, true, true)]
		public string m_name;

		public SpawnerState m_currentState;
		public GameObject m_enemyPrefab;
		public bool m_overridesInArcadeMode;
		[ShowIf("m_overridesInArcadeMode", true)]
		public GameObject m_overrideEnemyPrefab;

		[HorizontalGroup("Linea1", 0)]
		public float m_time;
		[HorizontalGroup("Linea2", 0)]
		public string m_activador;
		[HorizontalGroup("Linea5", 0)]
		public string m_desactivador;
		[HorizontalGroup("Linea3", 0)]
		public Color m_gizmoColor;
		[HorizontalGroup("Linea3", 0)]
		public bool m_temblorDeCamara;
		public Vector3 m_position;
		[ShowIf("m_overridesInArcadeMode", true)]
		public Vector3 m_arcadePosition;
		public float m_tiempoParaVolverAEmpezar;

		public string m_eventoAlActivar;

		[ShowIf("m_overridesInArcadeMode", true)]
		public string m_eventoAlActivarArcade;

		private GameObject m_tempElement;
		public string m_enemyData;

		public string m_item;
		public Item m_itemObject;

		public string[] m_activadores;
		public string[] m_desactivadores;

		public SpawnerInstance(Generador generador)
		{
			m_name = generador.m_nombre;
			// The start time in seconds adds two minute-and-second pairs, the spawner's own and
			// the one in m_generaEn. Minutes 1 and seconds 30, plus 0 and 5, give 60 + 30 + 0 + 5
			// = 95.
			m_time = float.Parse(generador.m_minuto, CultureInfo.InvariantCulture.NumberFormat) * 60f + float.Parse(generador.m_segundo, CultureInfo.InvariantCulture.NumberFormat) +
			         float.Parse(generador.m_generaEn.m_minuto, CultureInfo.InvariantCulture.NumberFormat) * 60f + float.Parse(generador.m_generaEn.m_segundo, CultureInfo.InvariantCulture.NumberFormat);
			// Expects three space-separated numbers: "1 2.5 0" becomes (1, 2.5, 0); fewer parts
			// throw IndexOutOfRangeException.
			var spawnerPosition = generador.m_posicion.Split(' ');
			m_position = new Vector3(float.Parse(spawnerPosition[0], CultureInfo.InvariantCulture.NumberFormat), float.Parse(spawnerPosition[1], CultureInfo.InvariantCulture.NumberFormat),
			                         float.Parse(spawnerPosition[2], CultureInfo.InvariantCulture.NumberFormat));
			// The arcade position, and the arcade event below, start equal to the normal ones
			// until they are overridden in the inspector.
			m_arcadePosition = m_position;
			m_activador = generador.m_activador;
			m_desactivador = generador.m_desactivador;
			var colores = generador.m_posicion.Split(' ');
			m_gizmoColor = new Color(float.Parse(colores[0], CultureInfo.InvariantCulture.NumberFormat), float.Parse(colores[1], CultureInfo.InvariantCulture.NumberFormat),
			                         float.Parse(colores[2], CultureInfo.InvariantCulture.NumberFormat));
			m_tiempoParaVolverAEmpezar = float.Parse(generador.m_tiempoParaVolverAEmpezar, CultureInfo.InvariantCulture.NumberFormat);
			m_temblorDeCamara = generador.m_temblorDeCamara == "true";
			var generaEnEnemigo = generador.m_generaEn.m_enemigo.Split('/');
			// Keeps the last path segment up to its first dot: "Enemies/Zombie.prefab" gives
			// "Zombie".
			m_enemyData = generaEnEnemigo[generaEnEnemigo.Length -1 ].Split('.')[0];

			m_eventoAlActivar = generador.m_eventoAlActivar;
			m_eventoAlActivarArcade = m_eventoAlActivar;
			m_item = generador.m_generaEn.m_item;
			m_itemObject = FindObject.FindItem(m_item);
		}

        /// <summary>
        /// Returns true at the first deactivator name that matches the name of a non-null object in
        /// the list; a null list returns false.
        /// </summary>
        public bool AreDeactivatorsInScene(List<DestructibleActivator> destructibleActivators)
        {
			if(destructibleActivators != null)
			{
				for (int i = 0; i < m_desactivadores.Length; i++)
				{
					for (int j = 0; j < destructibleActivators.Count; j++)
					{
						if(destructibleActivators[j]!= null && destructibleActivators[j].name.Equals(m_desactivadores[i]))
						{
							return true;
						}
					}
				}
			}
			
			return false;
        }

		/// <summary>
		/// Runs the same search as AreDeactivatorsInScene, but over the activator names.
		/// </summary>
		public bool AreAnyActivatorInScene(List<DestructibleActivator> destructibleActivators)
		{
			if (destructibleActivators != null)
			{
				for (int i = 0; i < m_activadores.Length; i++)
				{
					for (int j = 0; j < destructibleActivators.Count; j++)
					{
						if (destructibleActivators[j] != null && destructibleActivators[j].name.Equals(m_activadores[i]))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// With no deactivator text the spawner can always activate; otherwise it can activate only
		/// while at least one named deactivator is still found in the list.
		/// </summary>
		public bool CheckIfCanActivate(List<DestructibleActivator> destructibleActivators)
		{
			if (!string.IsNullOrEmpty(m_desactivador))
			{
				return AreDeactivatorsInScene(destructibleActivators);
			}
			else
			{
				return true;
			}
		}
	}
	#endregion
}
