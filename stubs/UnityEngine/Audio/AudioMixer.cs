// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (engine, plain): keeps the
// exposed parameter values set on it and the groups the host adds, found by path.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    /// <summary>A mixer asset: exposed float parameters and output groups.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_values = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            m_values[name] = value;
            return true;
        }

        /// <summary>False (and 0) for a parameter never set.</summary>
        public bool GetFloat(string name, out float value)
        {
            return m_values.TryGetValue(name, out value);
        }

        /// <summary>Groups whose path ("Master/FX") contains subPath, ignoring case.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return m_groups.FindAll(g => g.StandInPath.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
        }

        /// <summary>Stand-in only: adds a group at a path such as "Master/FX"; its name is the last part.</summary>
        public AudioMixerGroup StandInAddGroup(string path)
        {
            AudioMixerGroup group = new AudioMixerGroup();
            group.StandInPath = path;
            group.name = path.Substring(path.LastIndexOf('/') + 1);
            group.audioMixer = this;
            m_groups.Add(group);
            return group;
        }
    }

    /// <summary>An output group of a mixer.</summary>
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        internal string StandInPath { get; set; }
    }
}
