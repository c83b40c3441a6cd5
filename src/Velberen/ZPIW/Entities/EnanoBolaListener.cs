/*
 * Keeps a dwarf enemy in a PrincipePerfume's list of shootable dwarves. Once registered, the dwarf
 * is removed from that list when it dies, unless the death was started through
 * UnregisterOfDwarfListByPrincipeAttack. Removal is attempted every frame while the dwarf stays
 * dead.
 */
using System.Collections.Generic;
using Velberen.ZPIW.Entities.Enemies;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
	public class EnanoBolaListener : MonoBehaviour
	{
		[HideInInspector] public PrincipePerfume m_principe;
		public Enemy m_enemy;

		private bool m_registered;
        private bool m_principeThrowsBall;


		private void Update()
		{
			if(this.m_registered)	
			{
				if(this.m_enemy.m_isDead && !m_principeThrowsBall)
				{
					UnregisterOfDwarfListByPlayerDeath();
				}			
			}
		}

		
		public void RegisterInDwarfList(PrincipePerfume principe)
		{
			this.m_principe = principe;
			this.m_registered = true;
		}

		public void UnregisterOfDwarfListByPlayerDeath()
		{
			if(this.m_principe != null)
			{
				this.m_principe.m_shootableDwarves.Remove(this.gameObject);
			}
		}

		public void UnregisterOfDwarfListByPrincipeAttack()
		{
			if(this.m_principe != null)
			{
				this.m_principeThrowsBall = true;
				// The flag is set before death begins, so Update's death check does not also
				// remove this dwarf from the prince's list.
				this.m_enemy.BeginDie("BodyDie", 0, false, false);
			}
		}
	}
}
