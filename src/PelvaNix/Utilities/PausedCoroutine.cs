/*
 * Waits a number of seconds that only counts down on frames where the pause reference reads false,
 * started as a coroutine on this component through Sync.
 */
using System.Collections;
using System.Collections.Generic;
using Velberen.Plugins.Utils;

namespace PelvaNix.Utilities
{
    public class PausedCoroutine : UnityEngine.MonoBehaviour
    {
        public BoolReference m_isPause = default;

        public UnityEngine.Coroutine Sync(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        public IEnumerator PauseRoutine(float time)
        {
            while (time > 0)
            {
                yield return null;
                if (!m_isPause.Value)
                {
                    time -= UnityEngine.Time.deltaTime;
                }
            }

            // Finishes at the end of the frame.
            yield return new UnityEngine.WaitForEndOfFrame();
        }
    }
}
