/*
 * Kills the enemy on the same GameObject once m_timeToDestroy seconds have passed. The countdown
 * starts in Awake and only runs down on frames when the enemy is not paused.
 */
namespace Velberen.ZPIW.Entities
{
	using System.Collections;
	using UnityEngine;

	public class EnemyAutodestroyer : MonoBehaviour
	{
		public float m_timeToDestroy = 3f;
		private Enemy m_enemy;

		private void Awake()
		{
			this.m_enemy = this.GetComponent<Enemy>();
			this.StartCoroutine(this.DestroyInTime());
		}

		public IEnumerator DestroyInTime()
		{
			yield return this.WaitForSecondsWithPause(this.m_timeToDestroy);
			this.m_enemy.KillEnemy(false);
		}

		public Coroutine WaitForSecondsWithPause(float time)
		{
			return this.StartCoroutine(PauseRoutine(time));
		}

		public IEnumerator PauseRoutine(float time)
		{
			// Time is only subtracted on unpaused frames. For example, 3 seconds with 1 paused
			// second in between takes 4 real seconds.
			while (time > 0f)
			{
				yield return null;
				if (!this.m_enemy.m_isPause.Value)
				{
					time -= Time.deltaTime;
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}
}
