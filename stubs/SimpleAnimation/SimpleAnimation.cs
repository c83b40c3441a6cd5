// Stand-in for SimpleAnimation (third-party component, plain): keeps the clips added by name and
// the state last cross-faded to; animates nothing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Plays clips by name on a GameObject; here it only keeps which one is current.</summary>
public class SimpleAnimation : MonoBehaviour
{
    private Dictionary<string, AnimationClip> m_clips = new Dictionary<string, AnimationClip>();
    private string m_current;

    public void AddClip(AnimationClip clip, string newName)
    {
        m_clips[newName] = clip;
    }

    public void CrossFade(string stateName, float fadeLength)
    {
        m_current = stateName;
    }

    public void Stop()
    {
        m_current = null;
    }

    internal override void StandInCloned()
    {
        base.StandInCloned();
        m_clips = new Dictionary<string, AnimationClip>(m_clips);
    }
}
