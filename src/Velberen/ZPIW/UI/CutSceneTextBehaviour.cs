/*
 * Types cutscene text into a UI Text with DOTween, and in blocking mode pauses the
 * PlayableDirector until both the typing and a fixed one-second wait are done. The completion
 * callback of each sets its own flag and resumes the timeline only if the other has finished, so
 * whichever ends last resumes it. m_finishing makes sure it resumes only once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
    public class CutSceneTextBehaviour : MonoBehaviour
    {
        public PlayableDirector m_timeline;

        private Text        m_text;
        private bool        m_finishedText;
        private bool        m_finishedRemainingTime;
        private bool        m_finishing;

        /// <summary>
        /// Typing time grows with length, so 50 characters take 1 second.
        /// </summary>
        private const float TIME_BETWEEN_CHARS = 0.02f;
        private const float REMAINING_TIME    = 1;

        private void Awake()
        {
            m_text = GetComponent<Text>();
        }
        
        private void OnDisable()
        {
            // Clearing on disable keeps old text from showing when the object is enabled again.
            m_text.text = string.Empty;
        }

        public void SetFont(Font font)
        {
            m_text.font = font;
        }

        public void StartText(string textToShow, bool blocking)
        {
            if (m_timeline == null)
            {
                // When no director is assigned, the first object tagged "CinematicaDirector" is
                // used.
                m_timeline = GameObject.FindGameObjectWithTag("CinematicaDirector").GetComponent<PlayableDirector>();
            }

            if (blocking)
            {
                // Empty text never pauses the timeline, even in blocking mode.
                if(!textToShow.Equals(string.Empty))
                {
                    m_finishedText = false;
                    m_finishedRemainingTime = false;
                    m_finishing = false;
                    WaitForRemainingTime();
                }
            }
            m_text.text = string.Empty;
            m_text.DOText(textToShow, textToShow.Length * TIME_BETWEEN_CHARS).SetEase(Ease.Linear).onComplete += () =>
            {
                m_finishedText = true;
                
                if(blocking && !textToShow.Equals(string.Empty) && m_finishedRemainingTime && !m_finishing)
                {
                    m_finishing = true;
                    m_timeline.Resume();
                }
            };
        }

        private void WaitForRemainingTime()
        {
            m_timeline.Pause();
            float x = 0;
            // The tween only acts as a timer: x runs from 0 to 52 over one second and is never
            // read, and its completion marks the wait as done.
            DOTween.To(() => x, newX => x = newX, REMAINING_TIME * 52, REMAINING_TIME).onComplete += () =>
            {
                m_finishedRemainingTime = true;
                
                if(m_finishedText && !m_finishing)
                {
                    m_finishing = true;
                    m_timeline.Resume();
                }
            };
        }
    }
}
