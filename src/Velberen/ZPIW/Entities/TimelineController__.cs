/*
 * Holds a PlayableDirector and a TimelineAsset, and Play starts whatever the director is set to
 * play; nothing happens per frame.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Velberen.ZPIW.Entities
{
    public class TimelineController__ : MonoBehaviour
    {
        public PlayableDirector m_playableDirector;
        public TimelineAsset m_timelineAsset;
        
        void Start()
        {
            
        }

        void Update()
        {
            
        }
        
        public void Play()
        {
            m_playableDirector.Play();
        }
    }
}
