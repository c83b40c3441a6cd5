/*
 * Replaces per-object Unity update calls with callback layers, each with its own time scale and
 * layer mask. CustomMonoBehaviour objects register with the UpdateManager singleton when enabled
 * and unregister when disabled; they are placed in every layer whose mask includes their
 * GameObject layer. Each Unity FixedUpdate, Update and LateUpdate is forwarded to every layer. A
 * layer calls its objects' FixedUpdating, Updating or LateUpdating only when enough time has built
 * up for its scale. Layer scales can be changed one by one or all at once, either instantly or
 * through DOTween tweens that may also drive Time.timeScale.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// Clase con la inf que utiliza el Manager para funcionar
    /// </summary>
    [System.Serializable]
    public class CallbackLayer
    {
        public string m_id;
        [Range(0, 1)]
        public float m_timeScale;
        public LayerMask m_layerMask;

        private float m_fixedTime, m_deltaTime, m_lateTime;
        /// <summary>
        /// Time built up since the last call in each phase; it is reset to 0 whenever the layer
        /// fires.
        /// </summary>
        private float m_fixedTimeCount, m_deltaTimeCount, m_lateTimeCount;

        private List<CustomMonoBehaviour> m_customs = new List<CustomMonoBehaviour>();

        public void TryRegister(CustomMonoBehaviour custom)
        {
            // OR-ing in the object's layer bit leaves the mask unchanged only if that bit is
            // already set. For layer 8 the bit is 256, so a mask containing 256 accepts the
            // object. Membership is decided by the object's layer at the moment of each call.
            if ((m_layerMask | (1 << custom.gameObject.layer)) == m_layerMask)
            {
                m_customs.Add(custom);
            }
        }
        public void TryUnregister(CustomMonoBehaviour custom)
        {
            if ((m_layerMask | (1 << custom.gameObject.layer)) == m_layerMask)
            {
                m_customs.Remove(custom);
            }
        }

        public void FixedUpdate()
        {
            // The interval between calls grows as the scale drops. With fixedDeltaTime 0.02 and
            // scale 0.5 the interval is 0.04: the first step only adds 0.02 to the count, and the
            // second reaches 0.04, fires and resets, giving a call every other step. A scale of 0
            // makes the interval infinite, so the layer stops calling.
            m_fixedTime = Time.fixedDeltaTime / m_timeScale;
            // With a scale of 1 the interval equals one step, so FixedUpdating runs on every step.
            if (m_fixedTimeCount + Time.fixedDeltaTime >= m_fixedTime)
            {
                for (int i = 0; i < m_customs.Count; i++)
                {
                    m_customs[i].FixedUpdating();
                }
                m_fixedTimeCount = 0;
            }
            else
            {
                m_fixedTimeCount += Time.fixedDeltaTime;
            }
        }

        public void Update()
        {
            // Uses the current frame's deltaTime, so the interval follows frame time. With a
            // steady frame and scale 0.25, Updating runs every fourth frame.
            m_deltaTime = Time.deltaTime / m_timeScale;
            if (m_deltaTimeCount + Time.deltaTime >= m_deltaTime)
            {
                for (int i = 0; i < m_customs.Count; i++)
                {
                    m_customs[i].Updating();
                }
                m_deltaTimeCount = 0;
            }
            else
            {
                m_deltaTimeCount += Time.deltaTime;
            }
        }

        public void LateUpdate()
        {
            // Keeps a count separate from Update but follows the same rule.
            m_lateTime = Time.deltaTime / m_timeScale;
            if (m_lateTimeCount + Time.deltaTime >= m_lateTime)
            {
                for (int i = 0; i < m_customs.Count; i++)
                {
                    m_customs[i].LateUpdating();
                }
                m_lateTimeCount = 0;
            }
            else
            {
                m_lateTimeCount += Time.deltaTime;
            }
        }
    }

    public class CustomMonoBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
            // UpdateManager.Instance must be set before any CustomMonoBehaviour is enabled.
            // Subclasses that override OnEnable or OnDisable need to call the base method to stay
            // registered.
            UpdateManager.Instance.Register(this);
        }
        protected virtual void OnDisable()
        {
            UpdateManager.Instance.Unregister(this);
        }

        /// <summary>
        /// Overridden by subclasses. Each layer that holds the object calls these whenever that
        /// layer fires.
        /// </summary>
        public virtual void FixedUpdating() { }
        public virtual void Updating() { }
        public virtual void LateUpdating() { }
    }

    public class UpdateManager : MonoBehaviour
    {
        public static UpdateManager Instance;

        public CallbackLayer[] m_callbackLayers;

        private void Awake()
        {
            Instance = this;
        }

        public void Register(CustomMonoBehaviour custom)
        {
            for (int i = 0; i < m_callbackLayers.Length; i++)
            {
                m_callbackLayers[i].TryRegister(custom);
            }
        }
        public void Unregister(CustomMonoBehaviour custom)
        {
            for (int i = 0; i < m_callbackLayers.Length; i++)
            {
                m_callbackLayers[i].TryUnregister(custom);
            }
        }

        public void SetLayerTimeScale(string id, float newTimeScale)
        {
            for (int i = 0; i < m_callbackLayers.Length; i++)
            {
                // Only the first layer with a matching id is changed.
                if (m_callbackLayers[i].m_id.Equals(id))
                {
                    m_callbackLayers[i].m_timeScale = newTimeScale;
                    return;
                }
            }
            Debug.LogWarning("No se ha encontrado ninguna callback layer llamada " + id);
        }

        public float GetLayerTimeScale(string id)
        {
            for (int i = 0; i < m_callbackLayers.Length; i++)
            {
                if (m_callbackLayers[i].m_id.Equals(id))
                {
                    return m_callbackLayers[i].m_timeScale;
                }
            }
            Debug.LogWarning("No se ha encontrado ninguna callback layer llamada " + id);
            // An unknown id logs a warning and reports a scale of 1.
            return 1;
        }

        public void SetAllLayersTimeScale(float newTimeScale, float timeTransition, bool includeGeneralTimescale = false)
        {
            StartCoroutine(SetAllLayers(newTimeScale, timeTransition, includeGeneralTimescale));
        }

        private void FixedUpdate()
        {
            for (int i = 0; i < m_callbackLayers.Length; i++)
            {
                m_callbackLayers[i].FixedUpdate();
            }
        }

        private void Update()
        {
            for (int i = 0; i < m_callbackLayers.Length; i++)
            {
                m_callbackLayers[i].Update();
            }
        }

        private void LateUpdate()
        {
            for (int i = 0; i < m_callbackLayers.Length; i++)
            {
                m_callbackLayers[i].LateUpdate();
            }
        }
        IEnumerator SetAllLayers(float timeScale, float timeTransition, bool includeGeneralTimescale = false)
        {
            if (timeTransition <= 0)
            {
                // With no transition, the scales change at once, and Time.timeScale too when
                // asked.
                for (int i = 0; i < m_callbackLayers.Length; i++)
                {
                    m_callbackLayers[i].m_timeScale = timeScale;
                }
                if (includeGeneralTimescale)
                {
                    Debug.Log("Se modifica el timeScale general instantaniamente!");
                    Time.timeScale = timeScale;
                }
            }
            else
            {
                float[] layerValues = new float[m_callbackLayers.Length];
                Tween[] layerTimescaleTweens = new Tween[m_callbackLayers.Length];

                for (int i = 0; i < m_callbackLayers.Length; i++)
                {
                    // A per-iteration copy is needed because lambdas capturing i would all see its
                    // final value.
                    int index = i;
                    // Each tween starts from the layer's current scale and writes into
                    // layerValues, and OnUpdate copies that value into the layer. The second
                    // SetUpdate argument makes the tween run on unscaled time when
                    // includeGeneralTimescale is true.
                    layerTimescaleTweens[i] = DOTween.To(() => m_callbackLayers[index].m_timeScale, x => layerValues[index] = x, timeScale, timeTransition).SetUpdate(UpdateType.Normal, includeGeneralTimescale);
                    layerTimescaleTweens[i].OnUpdate(() =>
                    {
                        m_callbackLayers[index].m_timeScale = layerValues[index];
                    });
                }

                if (includeGeneralTimescale)
                {
                    float generalTimescaleValue = Time.timeScale;
                    // This tween, like the layers' ones here, runs on unscaled time, so lowering
                    // Time.timeScale does not slow the transition itself.
                    Tween generalTimescaleTween = DOTween.To(() => generalTimescaleValue, x => generalTimescaleValue = x, timeScale, timeTransition).SetUpdate(UpdateType.Normal, true);
                    generalTimescaleTween.OnUpdate(() =>
                    {
                        Time.timeScale = generalTimescaleValue;
                    });
                }
            }
            // The coroutine ends after one frame without waiting for the tweens, which keep
            // running on their own.
            yield return null;
        }
    }
}
