/*
 * Keeps the display resolution, refresh rate and full-screen mode as plain integers: Initialize
 * captures them from Unity's Screen, and ApplySettings hands them back to Screen.SetResolution.
 */
using System;
using UnityEngine;

[Serializable]
public class PcSettings
{
    public int m_currentResolutionWidth;
    public int m_currentResolutionHeight;
    public int m_currentResolutionRefreshRate;
    public int m_currentFullScreenMode;

    public PcSettings()
    {
    }

    public void Initialize()
    {
        m_currentResolutionWidth = Screen.currentResolution.width;
        m_currentResolutionHeight = Screen.currentResolution.height;
        m_currentResolutionRefreshRate = Screen.currentResolution.refreshRate;
        // The mode is kept as its hash code, which for an int-backed enum is its numeric value;
        // ApplySettings casts it back to FullScreenMode.
        m_currentFullScreenMode = Screen.fullScreenMode.GetHashCode();
    }

    public void ApplySettings()
    {
        Screen.SetResolution(m_currentResolutionWidth, m_currentResolutionHeight, (FullScreenMode)m_currentFullScreenMode, m_currentResolutionRefreshRate);
    }
}
