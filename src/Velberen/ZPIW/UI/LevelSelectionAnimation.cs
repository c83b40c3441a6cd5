/*
 * Moves the object along its forward axis each frame at a speed from turns per second and radius.
 */
using UnityEngine;

namespace Velberen.ZPIW.UI
{
	public class LevelSelectionAnimation : MonoBehaviour {
		#region Fields

		public float m_turnsPerSecond;
		public float m_radius;
		private float m_angularVelocity;
		#endregion

		#region Methods
		private void Start()
		{
			// Example: 0.5 turns and radius 2 give 180 here and 360 units per second in Update.
			this.m_angularVelocity = 360f * this.m_turnsPerSecond;
		}

		private void Update()
		{
			base.transform.Translate(base.transform.forward * this.m_angularVelocity * this.m_radius * Time.deltaTime, Space.World);
		}
		#endregion
	}
}
