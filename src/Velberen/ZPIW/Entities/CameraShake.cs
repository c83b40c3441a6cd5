using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities
{
	/// <summary>
	/// Controller that handles shake of the camera.
	/// Attach this to the camera.
	/// </summary>
	public class CameraShake : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so the last CameraShake to wake wins if several exist.
		/// </summary>
		[HideInInspector] public static CameraShake Instance;
		public BoolVariable m_isPause;

		private bool m_isShaking;

		private void Awake()
		{
			Instance = this;
			m_isShaking = false;
		}

		/// <summary>
		/// Shake the camera
		/// </summary>
		/// <param name="duration">How long the shake during.</param>
		/// <param name="strength">How strong the shake is.</param>
		public void Shake(float duration, float strength)
		{
			// Each call starts an independent coroutine; overlapping shakes all write the position
			// each frame.
			StartCoroutine(ShakeCoroutine(duration, strength));
		}

		/// <summary>
		/// Shake the camera in a determined time
		/// </summary>
		/// <param name="duration">How long the shake during.</param>
		/// <param name="strength">How strong the shake is.</param>
		/// <param name="timeToWait">Time in seconds to wait befor start the shake.</param>
		public void ShakeAfterTime(float duration, float strength, float timeToWait)
		{
			StartCoroutine(ShakeInTime(duration, strength, timeToWait));
		}

		/// <summary>
		/// This will reset the camera to its default position.
		/// </summary>
		public void ResetPosition()
		{
			Camera.main.transform.localPosition = Vector3.zero;
			m_isShaking = false;
		}

		IEnumerator ShakeInTime(float duration, float strength, float timeToWait)
		{
			yield return new WaitForSeconds(timeToWait);
			StartCoroutine(ShakeCoroutine(duration, strength));
		}

		/// <summary>
		/// Strength decays linearly with the remaining time: with duration 2 and strength 0.5,
		/// after 1 second the offset radius is 0.25.
		/// </summary>
		IEnumerator ShakeCoroutine(float duration, float strength)
		{
			float currentStrength = strength;
		
			float steep = duration;
			while (steep > 0)
			{
				// While paused, neither the timer nor the position advances, so the shake resumes
				// where it stopped.
				if (!m_isPause.Value)
				{
					steep -= Time.deltaTime;

					//Calculating random position on the circle and move our camera.
					Camera.main.transform.localPosition = Random.insideUnitCircle * currentStrength;
					currentStrength = Mathf.Lerp(0, strength, steep / duration);
				}
		
				yield return null;
			}

			// Always returns the camera to its local origin, which assumes the camera rests at
			// zero under its parent.
			Camera.main.transform.localPosition = Vector3.zero;
		}
	}
}
