/*
 * Builds a lookup from each impact zone to its starting energy and mesh. A zone listed twice makes
 * Dictionary.Add throw, and the enemy reference is only stored.
 */
using UnityEngine;
using Velberen.ZPIW.Data;
using System.Collections.Generic;

namespace Velberen.ZPIW.Entities
{
	public class EnemyHealth
	{
		Dictionary<ImpactZoneZombie, CollisionInfo> m_energy;

		Enemy m_enemy;

		public EnemyHealth(EnemyCollision[] zones, Enemy enemy)
		{
			m_enemy = enemy;
			m_energy = new Dictionary<ImpactZoneZombie, CollisionInfo>();

			for (int i = 0; i < zones.Length; i++)
			{
				m_energy.Add(zones[i].m_impactZone, new CollisionInfo(zones[i].m_impactZone.m_energy, zones[i].m_mesh));
			}
		}
	}

	public class CollisionInfo
	{
		public int m_energy;
		public SkinnedMeshRenderer m_mesh;

		public CollisionInfo(int energy, SkinnedMeshRenderer mesh)
		{
			m_energy = energy;
			m_mesh = mesh;
		}
	}
}
