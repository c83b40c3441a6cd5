/*
 * Orbits this object around m_center at a fixed radius, at the centre's height. Editor buttons
 * play or stop m_audio through AudioManager: attached to this transform, placed without a
 * transform, or as non-3D sound.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;

public class RotatingEntity : MonoBehaviour 
{
    public Vector3 m_relativePosition = Vector3.zero;

    [InfoBox("Radians/second", Sirenix.OdinInspector.InfoMessageType.Info)]
    public float m_angularVelocity = 2*Mathf.PI;
    public Transform m_center;
    public AudioData m_audio;

    private float m_currentAngle = 0;
    private float m_radius;

    void Start () 
	{
		// The radius is the full 3D distance at start. For example, 3 units to the side and 4
		// above gives a radius of 5, and the orbit then runs flat at the centre's height.
		m_radius = Vector3.Distance(m_center.position, transform.position);
	}

    /// <summary>
    /// On the first frame the angle is 0, so the object jumps to the point radius units along +X
    /// from the centre.
    /// </summary>
    void Update()
    {
        // X and Z are measured from m_center; Y follows the centre.
        transform.position = new Vector3(
                                    m_center.position.x + m_radius * Mathf.Cos(m_currentAngle),
                                    m_center.position.y,
                                    m_center.position.z + m_radius * Mathf.Sin(m_currentAngle));

        // The angle is never wrapped. At the default 2π rad/s it grows by one full turn each
        // second.
        m_currentAngle += Time.deltaTime * m_angularVelocity;
    }

    #region Buttons

    [Button("Play following target", ButtonSizes.Small)]
    void PlayFollowing()
    {
        AudioManager.Instance.Play(this, m_audio, true, this.transform, m_relativePosition);
    }

    [Button("Play in world position", ButtonSizes.Small)]
    void PlayInWorld()
    {
        // The only difference from the button above is null in place of this transform.
        AudioManager.Instance.Play(this, m_audio, true, null, m_relativePosition);
    }

    [Button("Play not 3d", ButtonSizes.Small)]
    void Play()
    {
        AudioManager.Instance.Play(this, m_audio, false);
    }

    [Button("Stop audio", ButtonSizes.Small)]
    void Stop()
    {
        AudioManager.Instance.Stop(this, m_audio);
    }

    #endregion
}
