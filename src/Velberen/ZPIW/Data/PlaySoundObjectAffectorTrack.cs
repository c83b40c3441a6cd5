namespace Velberen.ZPIW.Data
{
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;
    using Velberen.Plugins.Data;
    using Velberen.Plugins.Utils;
    using Sirenix.OdinInspector;

	/// <summary>
	/// Plays m_sound once on the FX or Ambient mixer group when the clip starts; the clip does not
	/// stop it.
	/// </summary>
	[System.Serializable]
	public class PlaySoundBehaviour : PlayableBehaviour
	{
		/// <summary>
		/// These fields only describe the AudioData and have no effect on playback.
		/// </summary>
		[InfoBox("Estos atributos son los que debe de tener el AudioData que se vaya a reproducir; son meramente informativos")]
        public string m_name;
        public float m_priority;
        public bool m_loop;
        public float m_duration;

        /// <summary>
        /// El sonido en si mismo;
        /// </summary>
        public AudioData m_sound;

        /// <summary>
        /// True if we want to play a FX, false if it is an ambient sound. This behaviour is used for playing sounds in cinematics;
        /// </summary>
        [Title("")]
        public bool m_isFX = true;

        private bool m_started;

		public PlaySoundBehaviour()
		{
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
            if(!m_started)
            {
                m_started = true;

                //Obtenemos el mixer asociado a los FX;
                if (m_isFX)
                {
                    // Takes the first group matching the path; an empty result from
                    // FindMatchingGroups makes the [0] index throw.
                    m_sound.m_group = PersistentDataManager.Instance.m_zpiwAudioMixer.FindMatchingGroups("FX")[0];
                }
                else
                {
                    m_sound.m_group = PersistentDataManager.Instance.m_zpiwAudioMixer.FindMatchingGroups("Ambient")[0];
                }
                
                // Overwrites the group on the shared AudioData asset, so the choice persists for
                // other users of that asset.
                AudioManager.Instance.Play(m_sound, m_sound);
            }
		}
	}

    public class PlaySoundClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public PlaySoundBehaviour m_template = new PlaySoundBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<PlaySoundBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(1.0f, 0.549f, 0.0f)]
    [TrackClipType(typeof(PlaySoundClip))]
    public class PlaySoundTrack : TrackAsset { }
}
