/*
 * Starts a localized line of cutscene text on a named object's CutSceneTextBehaviour when its
 * Timeline clip plays. SetTextClip wraps the template for the track. The behaviour applies the
 * current localization's cinematic font before starting the text. It can request blocking through
 * m_blocking.
 */
namespace Velberen.ZPIW.Data
{
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;
    using Velberen.ZPIW.UI;

	[System.Serializable]
	public class SetTextBehaviour : ObjectAffectorBaseBehaviour
	{
        public string m_name;
        public string m_textToShow;
        public bool m_blocking;
        private CutSceneTextBehaviour m_text;
        private bool m_started;
        public Font m_japaneseFont;

		public SetTextBehaviour()
		{
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
			if(!m_started)
            {
                Initialize(m_name);

                if (AffectedObject == null)
                {
                    Debug.LogWarning("FadeWidget: No existe en escena el objeto " + m_name);

                    return;
                }

                // m_started is set only after the object is found. A missing object is therefore
                // looked up again on the next OnBehaviourPlay.
                m_started = true;

                m_text = AffectedObject.GetComponent<CutSceneTextBehaviour>();
                // The font applied comes from the current localization's cinematic font.
                // m_textToShow is used as a key into the cutscene text table, not shown as
                // written.
                m_text.SetFont(PersistentDataManager.Instance.m_localizationFontContainer.GetCurrentLocalizationFont().m_cinematicFont);
                m_text.StartText(PersistentDataManager.Instance.m_cutScenesTexts.GetString(m_textToShow), m_blocking);
			}
		}
	}

    public class SetTextClip : PlayableAsset, ITimelineClipAsset
    {
        public ClipCaps clipCaps
        {
            get; private set;
        }

        public SetTextBehaviour m_template = new SetTextBehaviour();

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return ScriptPlayable<SetTextBehaviour>.Create(graph, m_template);
        }
    }

    [TrackColor(0.2f, 0.65f, 0.16f)]
    [TrackClipType(typeof(SetTextClip))]
    public class SetTextTrack : TrackAsset { }
}
