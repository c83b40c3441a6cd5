/*
 * Switches the view to a result screen. Awake hides both result cameras and the plane.
 * SetResultScreenCameras then shows them, fades the plane in and lowers the post-processing weight
 * from 1 to 0 over the same duration and delay. After that it turns off the main camera.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using DG.Tweening;

public class CameraResultScreenBehaviour : MonoBehaviour
{
    public Camera m_environmentCamera;
    public Camera m_playerCamera;

    public SpriteRenderer m_resultScreenPlane;

    public PostProcessVolume m_postProcessing;

    /// <summary>
    /// Tween target for the volume weight. It starts at 1 in Awake and only reaches the volume
    /// through SetPostProcessingWeight.
    /// </summary>
    private float m_postProcessingWeight;

    public void Awake()
    {
        m_environmentCamera.gameObject.SetActive(false);
        m_playerCamera.gameObject.SetActive(false);
        m_resultScreenPlane.gameObject.SetActive(false);

        m_postProcessingWeight = 1f;
    }

    public void SetResultScreenCameras(float duration, float delay)
    {
        // Both result cameras copy the main camera's field of view, so the framing stays the same
        // when the view switches.
        m_environmentCamera.fieldOfView = Camera.main.fieldOfView;
        m_playerCamera.fieldOfView = Camera.main.fieldOfView;

        m_environmentCamera.gameObject.SetActive(true);
        m_playerCamera.gameObject.SetActive(true);
        m_resultScreenPlane.gameObject.SetActive(true);

        m_resultScreenPlane.DOFade(1, duration).SetDelay(delay);
        // DOTween only changes this private field. OnUpdate pushes each new value into the volume
        // weight, so the volume changes frame by frame after the delay.
        DOTween.To(() => m_postProcessingWeight, x => m_postProcessingWeight = x, 0f, duration).OnUpdate(SetPostProcessingWeight).SetDelay(delay);

        // Camera.main is read here, before the main camera is deactivated on the next line. Once
        // it is inactive, Camera.main no longer returns it.
        Camera.main.transform.gameObject.GetComponent<AudioListener>().enabled = false;
        Camera.main.gameObject.SetActive(false);
    }

    public void SetPostProcessingWeight()
    {
        m_postProcessing.weight = m_postProcessingWeight;
    }
}
