/*
 * A tree built from slice objects that a Lenador cuts one at a time. OnCutRodaja hides the next
 * slice and launches a separate slice projectile at the player. After the third cut, it marks the
 * tree as finished and sets the Lenador's reappearance timer to 3. GetTargetPosisitionCutDownTree
 * tells the Lenador where to stand for the next cut. Damage is forwarded to every slice, and the
 * Lenador is notified once for each slice this hit would drop below 1 energy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Velberen.Plugins.Utils;
using PelvaNix;

namespace Velberen.ZPIW.Entities.Enemies
{
	public class ArbolTalable : MonoBehaviour, IDamageable
	{
		public List<DestructibleElement> m_rodajas;

		public GameObject m_rodaja;
		
		public GameObject m_rodajasPrefab;
		
		public Lenador m_lenador;
        public Vector3 m_offsetRodaja;
		
		[HideInInspector] public int m_currentRodajasCount;

		protected void OnEnable()
		{
			m_currentRodajasCount = 0;
			
			ReappearsTree();
		}
		
		public void TakeDamage(DamageType type, int amount, float pushAmount = 0f, int attackerId = 0){

			for(int i = 0; i < m_rodajas.Count; i++)
			{
				if((m_rodajas[i].m_parameters.m_energia - amount) < 1)
				{
					m_lenador.OnDestroyCutTreeByPlayer();
				}

				m_rodajas[i].TakeDamage(type, amount);
			}
		}
			
		public void ReappearsTree()
		{
			for(int i = 0; i < m_rodajas.Count; i++)
			{
				m_rodajas[i].gameObject.SetActive(true);
			}
			
			m_currentRodajasCount = 0;
		}

		public void OnCutRodaja(Transform playerPosition)
		{
			m_rodajas[m_currentRodajasCount].gameObject.SetActive(false);

            GameObject createdRodaja = Instantiate(m_rodaja, this.m_rodajas[m_currentRodajasCount].transform.position + m_offsetRodaja, Quaternion.identity * Quaternion.Euler(90,0,0));

			RodajaLenador createdRodajaLenador = createdRodaja.GetComponent<RodajaLenador>();
            createdRodajaLenador.m_gameIsPaused = m_lenador.m_isPause.Variable;

			createdRodajaLenador.StartRodajaLaunch(0.0f, 30f, playerPosition, 505.0f, "y", true);

			m_currentRodajasCount++;

			if (m_currentRodajasCount >= 3)
			{
				// -1 marks the tree as finished. GetTargetPosisitionCutDownTree then returns the
				// Lenador's own position, and OnCutRodaja must not run again until ReappearsTree
				// resets the counter, because index -1 is out of range.
				m_currentRodajasCount = -1;
			
				m_lenador.m_remainingTimeToAppearsCutTree = 3;	
			}
		}
		
		public Vector3 GetTargetPosisitionCutDownTree(float distanciaCortarRodaja)
		{
            if(m_currentRodajasCount < 0)
            {
                return m_lenador.transform.position;
            }

			Vector3 rodajaPosition = this.m_rodajas[m_currentRodajasCount].transform.position;
			rodajaPosition.y = 0;
			
			// Example: a slice at (0,0,0), the Lenador at (4,0,3) and a distance of 2 give the
			// direction (0.8,0,0.6) and the target (1.6,0,1.2).
			Vector3 direccion = (m_lenador.transform.position - (rodajaPosition));
			direccion.y = 0;
			direccion.Normalize();
			
			return rodajaPosition + (direccion * distanciaCortarRodaja);
		}
	}
}
