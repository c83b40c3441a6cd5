/*
 * Writes the inspector value to Time.timeScale on each physics step, skipping zero.
 */
using UnityEngine;

public class TimescaleModifier : MonoBehaviour
{
    [Range(0f, 3f)]
    public float m_timeScale = 1f;

    private void FixedUpdate()
    {
        if(m_timeScale > 0f)
            Time.timeScale = m_timeScale;
    }
}
