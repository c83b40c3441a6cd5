/*
 * Editor buttons drive AudioManager for m_data, with this component as owner: play, pause, stop
 * and one-shot. Two more buttons pause and resume all audio. Outside Play mode each button does
 * nothing.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Sirenix.OdinInspector;
using UnityEngine;
public class SoundPlayer : MonoBehaviour
{
    public AudioData m_data;

    #region Buttons

    [Button("Play", ButtonSizes.Small)]
    void Play()
    {
        // The isPlaying check keeps edit-mode clicks from reaching AudioManager.Instance.
        if(Application.isPlaying)
            AudioManager.Instance.Play(this, m_data);
    }

    [Button("Pause", ButtonSizes.Small)]
    void Pause()
    {
        if (Application.isPlaying)
            AudioManager.Instance.Pause(this, m_data);
    }

    [Button("Stop", ButtonSizes.Small)]
    void Stop()
    {
        if (Application.isPlaying)
            AudioManager.Instance.Stop(this, m_data);
    }

    [Button("Play one shot", ButtonSizes.Small)]
    void PlayOneShot()
    {
        if (Application.isPlaying)
            AudioManager.Instance.PlayOneShot(this, m_data);
    }

    [Button("Pause all", ButtonSizes.Small)]
    void PauseAll()
    {
        if (Application.isPlaying)
            AudioManager.Instance.PauseAll();
    }

    [Button("Play all", ButtonSizes.Small)]
    void PlayAll()
    {
        // Calls UnpauseAll, the counterpart of PauseAll above, rather than playing m_data.
        if (Application.isPlaying)
            AudioManager.Instance.UnpauseAll();
    }
    #endregion
}
