/*
 * Before running the base death, restores every collision volume's energy and collider and clears
 * m_isDead. Each entry in m_colliders must have an EnemyCollisionVolume.
 */
using DG.Tweening;
using Velberen.Plugins.Utils;
using UnityEngine;
using PelvaNix;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.Entities
{
	public class EnemyEnano : Enemy
	{
		public override void BeginDie(string triggerAnimation, int attackerId = 0, bool bombDeath = false, bool onDestructibleDeath = false)
		{
			for (int i = 0; i < m_colliders.Length; i++)
			{
				m_colliders[i].GetComponent<EnemyCollisionVolume>().RestartCollisionVolume();
			}
			this.m_isDead = false;
			base.BeginDie(triggerAnimation, attackerId, bombDeath, onDestructibleDeath);
		}
	}
}
