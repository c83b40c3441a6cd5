/*
 * Extension that sets a playable's time by calling SetTime twice with the same value.
 */
using UnityEngine.Playables;


public static class CustomPlayableExtensions
{
    public static void ResetTime(this Playable playable, float time)
    {
        playable.SetTime(time);
        playable.SetTime(time);
    }
}
