/*
 * Grows a projectile from its current scale to a uniform m_targetScale over m_duration seconds.
 * The growth only starts once StartProjectileScale is called. From then on, each Updating call
 * advances the interpolation until the duration is used up.
 */
namespace Velberen.ZPIW.Entities
{
	using UnityEngine;
	using Velberen.Plugins.Utils;
	
	public class EnemyProjectileScaler : CustomMonoBehaviour
	{
		public float m_targetScale = 10f;
		public float m_duration = 1f;
		public bool m_compensateYAxis = false;

		private bool m_atTargetScale;
		private bool m_scaleEnabled;

		private float m_scaleSteep;
		private float m_lastScale;
		private float m_scaleDelta;
		private Vector3 m_initialScale;
		private Vector3 m_finalScale;

		public override void Updating()
		{
			this.TryToScaleProjectile();
		}

		private void TryToScaleProjectile()
		{
			if(!this.m_atTargetScale && this.m_scaleEnabled)
			{
				this.m_scaleSteep += Time.deltaTime;
				// Lerp clamps its fraction to 1. For example, with a duration of 1, a step of 0.5
				// gives halfway, and a step of 1.2 gives exactly the final scale.
				this.transform.localScale = Vector3.Lerp(this.m_initialScale, this.m_finalScale, this.m_scaleSteep / this.m_duration);

				// m_lastScale starts at 0. The first scaled frame therefore moves the object up by
				// its whole y scale, and later frames move it only by that frame's growth.
				if(this.m_compensateYAxis)
				{
					this.m_scaleDelta = this.transform.localScale.y - this.m_lastScale;
					this.transform.Translate(0f, this.m_scaleDelta, 0f);
					this.m_lastScale = this.transform.localScale.y;
				}

				if(this.m_scaleSteep >= this.m_duration)
				{
					this.m_atTargetScale = true;
					this.m_scaleEnabled = true;
					this.m_scaleSteep = 0f;
				}
			}
		}

		public void StartProjectileScale()
		{
			this.m_finalScale = Vector3.one * this.m_targetScale;
			this.m_initialScale = transform.localScale;
			this.m_scaleEnabled = true;
			this.m_atTargetScale = false;
			this.m_lastScale = 0f;
			this.m_scaleSteep = 0f;
		}
	}
}
