/*
 * Holds a duration, a method name and a MonoBehaviour; Play counts the duration down per frame,
 * holds while the pause reference is true, then calls the named method through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velberen.Plugins.Utils;

namespace PelvaNix.Utilities
{
    public class Timer : ScriptableObject
    {
        private float m_time = default;
        private string m_function = default;
        private MonoBehaviour m_monoBehaviour = default;
        
        public BoolReference m_isPause = default;

        public Timer(float time, string functionName, MonoBehaviour monoBehaviour)
        {
            m_function = functionName;
            m_time = time;
            m_monoBehaviour = monoBehaviour;
        }

        public IEnumerator Play()
        {
            float currentTime = m_time;
            while (currentTime > 0)
            {
                // m_isPause converts to bool through GenericReference's implicit operator; no time
                // is subtracted while it holds.
                while (m_isPause)
                {
                    yield return null;
                }

                currentTime -= Time.deltaTime;
                yield return null;
            }

            m_monoBehaviour.Invoke(m_function, 0);
        }
    }
}
