/*
 * A vibration asset that holds either a file path or a low band and a high band, each with a
 * frequency and an amplitude, plus a duration. The Odin ShowIf and HideIf attributes show only the
 * fields for the chosen mode.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace PelvaNix.InputSystem.Scripts {

    [CreateAssetMenu(menuName = "Input/Vibration/Nintendo Switch")]
    public class NintendoSwitchVibrationData : ScriptableObject {
        // if vibration is from file
        public bool m_vibrateFromFile = false;

        [ShowIf("m_vibrateFromFile", true), Required]
        public string m_path;

        // if vibration is from A & F
        [ProgressBar(0, 160, 1, 0, 1, Height = 15), HideIf("m_vibrateFromFile", true)]
        public float m_lowZoneFrequency;

        /// <summary>
        /// The progress bars span 0–160 for the low band and 0–600 for the high band.
        /// </summary>
        [ProgressBar(0, 160, 1, 0, 1, Height = 15), HideIf("m_vibrateFromFile", true)]
        public float m_lowZoneAmplitud = 0f;

        [ProgressBar(0, 600, 1, 0.2f, 0, Height = 15), HideIf("m_vibrateFromFile", true)]
        public float m_highZoneFrequency;

        [ProgressBar(0, 600, 1, 0.2f, 0, Height = 15), HideIf("m_vibrateFromFile", true)]
        public float m_highZoneAmplitud = 0f;

        /// <summary>
        /// Duration defaults to 1 in both modes.
        /// </summary>
        public float m_duration = 1;
    }

}
