/*
 * Sets Unity's global time scale and writes the new value into a UI text field, so the current
 * speed stays visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.Plugins.Utils
{
    public class DebugCanvas : MonoBehaviour
    {
        public KeyCode m_activationKey = default;
        public Text m_currentTimeScale = default;

        public void SetTimeScale(float value)
        {
            Time.timeScale = value;
            m_currentTimeScale.text = value.ToString();
        }
    }
}
