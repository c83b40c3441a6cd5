/*
 * Switches its GameObject off a set time after Start, counting only frames in which m_isPaused is
 * false.
 */
using System.Collections;
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class TimedDeactivator : MonoBehaviour
    {
        public FloatReference m_timeToDeactivate;
        public BoolVariable m_isPaused;
    
        // Start is called before the first frame update
        void Start()
        {
            // Start runs once in the object's lifetime, so enabling the object again starts no new
            // timer.
            StartCoroutine(DeactivateAtTime());
        }

        IEnumerator DeactivateAtTime()
        {
            yield return WaitForSecondsWithPause(m_timeToDeactivate.Value);
            gameObject.SetActive(false);
        }
        
        public Coroutine WaitForSecondsWithPause(float time)
        {
            return StartCoroutine(PauseRoutine(time));
        }

        public IEnumerator PauseRoutine(float time)
        {
            // The frame yield comes before the subtraction, so counting begins on the next frame.
            // A time of zero or less skips the loop and only waits for the end of the frame.
            while (time > 0.0f)
            {
                yield return null;

                if (!m_isPaused.Value)
                {
                    time -= Time.deltaTime;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
