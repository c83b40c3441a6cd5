/*
 * Camera event action that can pass a named event to CameraOrientation.CheckEvent and change the
 * main camera's field of view, either at once or through a DOTween tween. SetData fills only the
 * name; the field of view, the duration and the level flag come from the asset's own fields.
 */
using Velberen.Plugins.Utils;
using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using DG.Tweening;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/CambiarCamaraJuego")]
    public class CambiarCamaraJuego : EventAction
    {
        public FloatReference m_fov;
        public float m_duracion;

        public bool m_setLevelFov;
        public string m_nombre;
        public override float DoAction()
        {
            if (!string.IsNullOrEmpty(m_nombre))
            {
                Camera.main.transform.parent.GetComponent<CameraOrientation>().CheckEvent(m_nombre);
            }
            // The level flag takes priority: the view is tweened from its current value to
            // LevelManager's level field of view, and m_fov is then ignored.
            if (m_setLevelFov)
            {
                float currentFov = Camera.main.fieldOfView;
                // The tween moves a captured local value, and OnUpdate copies it to Camera.main on
                // each update.
                Tween fovTween = DOTween.To(() => currentFov,
                    x => currentFov = x, LevelManager.Instance.m_levelData.m_CameraFov, m_duracion);

                fovTween.OnUpdate(() =>
                {
                    Camera.main.fieldOfView = currentFov;
                });

            }
            else if((float)m_fov > 0)
            {
                // A positive field of view with a zero or negative duration is set at once; for
                // example, a value of 40 with a duration of 0 jumps straight to 40.
                if (m_duracion <= 0)
                {
                    Camera.main.fieldOfView = m_fov.Value;
                }
                else
                {
                    float currentFov = Camera.main.fieldOfView;
                    Tween fovTween = DOTween.To(() => currentFov,
                    x => currentFov = x, m_fov.Value, m_duracion);

                    fovTween.OnUpdate(() =>
                    {
                        Camera.main.fieldOfView = currentFov;
                    });

                }
            }
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            m_nombre = data.m_nombre;
        }
    }
}
