/*
 * Defines an asset, created from the Data/AudioData menu, that stores one audio clip with its fade
 * times, looping, mixer group, playback mode, volume, spatial settings, playback limits and pause
 * flag. The class only holds values. The Odin title attributes group them in the inspector, and
 * Range limits the volume slider to 0 to 1 but not values set from code.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Audio;

namespace Velberen.Plugins.Data
{
    [CreateAssetMenu(menuName = "Data/AudioData")]
    public class AudioData : ScriptableObject
    {
        public enum PlaybackMode
        {
            Normal,
            ToleranceBetweenClips,
            Interruption
        }

        #region Audio settings
        [TitleAttribute("Audio settings")]
        public AudioClip m_clip;
        public float m_initialFadeTime;
        public float m_finalFadeTime;
        public bool m_loop = false;
        public AudioMixerGroup m_group;
        public PlaybackMode m_playbackMode;

        [Range(0.0f, 1.0f)]
        public float m_volume = 1.0f;
        #endregion

        #region Spatial properties
        [TitleAttribute("Spatial properties")]
        public float m_minDistance = 5.0f;
        public float m_efectoDoppler = 0.5f;
        #endregion

        #region Playback properties
        [TitleAttribute("Playback properties")]
        public int m_maxBeingPlayed = 10;

        /// <summary>
        /// Odin hides this field while m_playbackMode is Normal, so it can only be edited for the
        /// other two modes.
        /// </summary>
        [HideIf("m_playbackMode", PlaybackMode.Normal)]
        public float m_tolerance = 0.1f;
        #endregion

        #region Other
        [TitleAttribute("Other")]
        public bool m_affectedByPause = true;
        #endregion
    }
}
