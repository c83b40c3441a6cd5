using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.UI;
using UnityEngine;

namespace Velberen.ZPIW.Managers
{
	/// <summary>
	/// Counts the level timer down each frame and triggers the time-up sequence when it drops below
	/// zero.
	/// </summary>
	public class TimerManager : CustomMonoBehaviour
	{
		public FloatVariable m_currentTimer;
		public BoolVariable m_canCountTime;
		public BoolReference m_inCinematicMode;
		public BoolReference m_levelEnded;
		public BoolReference m_timeUp;
		public TimeUpUI m_timeUpUi;

		public GameEvent m_updateUiTimer;
		public GameEvent m_timeUpEvent;

		private bool m_timerInitialized;

		public override void Updating()
		{
			// Counting needs a successful InitializeTimer with a non-negative time and stops once
			// time is up or the level ends.
			if (m_canCountTime.Value && !m_inCinematicMode.Value && !m_timeUp.Value && !m_levelEnded.Value && m_timerInitialized)
				CountTime();
		}

		/// <summary>
		///		Initialize the level timer.
		/// </summary>
		/// <param name="time">Time for this level.</param>
		public void InitializeTimer(float time)
		{
			m_canCountTime.Value = false;
			// A negative time leaves the timer uninitialized, so that level never counts down.
			if (time < 0)
				m_timeUp.Value = false;
			else
			{
				m_currentTimer.Value = time;
				m_timeUp.Value = false;
				m_canCountTime.Value = true;
				m_timerInitialized = true;
			}
		}

		/// <summary>
		///		Activates the level timer count
		/// </summary>
		public void CountTime()
		{
			// Reducimos en tiempo de cada frame el contador del tiempo
			if ((m_currentTimer.Value -= Time.deltaTime) < 0)
			{
				// m_timeUp stops later counting, so this block runs only once per initialization.
				m_timeUp.Value = true;
				m_timeUpEvent.Raise();

				// Agitamos la cámara un poco
				CameraShake.Instance.Shake(0.3f, 0.1f);

				// Mostramos la UI de "Tiempo Acabado"
				m_timeUpUi.gameObject.SetActive(true);
				m_timeUpUi.TimeUpSequence();

				// Reseteamos el nivel
				GetComponent<LevelManager>().TryResetLevel(LevelManager.DieTypes.ByTime);
			}

			// Raised every counting frame, including the one where time runs out.
			m_updateUiTimer.Raise();
		}
	}
}
