/*
 * Each frame while a ReinaOrdenando is assigned, tells it once per enable that the attached enemy
 * has begun dying; with none assigned, the component destroys itself.
 */
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Entities.Enemies;
using UnityEngine;

public class CardSoldierListener : MonoBehaviour
{
	public ReinaOrdenando m_reina;
	public Enemy m_enemy;

	[HideInInspector] public bool m_isOnScene;

	private void OnEnable()
	{
		m_enemy = GetComponent<Enemy>();
		m_isOnScene = true;
	}
	private void Update()
	{
		if(m_reina != null)
		{
			if (m_enemy.m_haveBeginDie && m_isOnScene)
			{
				if (m_reina != null)
				{
					m_reina.AsoldierJustDiedByPlayer(this.gameObject);
				}

				m_isOnScene = false;
			}
		}
		else
		{
			Destroy(this);
		}
	}
}
