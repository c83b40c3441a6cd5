/*
 * Asset that wraps a single AudioClip so it can be assigned as data.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Data
{
	public class EventSoundClip : ScriptableObject
    {
        public AudioClip m_clip;
	}
}
