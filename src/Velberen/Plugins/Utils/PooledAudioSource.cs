/*
 * Wraps one AudioSource that plays a single AudioData, tracking who owns it, how long it has
 * played, and whether it is 2D, fixed in the world or following a transform. AudioManager sets
 * m_owner and calls the play, pause and stop methods. Each play method cancels pending fades,
 * restores the volume, activates the object and optionally fades in. Update moves a following
 * source, advances the playback timer and calls DoStop when a non-looping clip ends. DoStop
 * deactivates the object and asks AudioManager to clear the owner, so the pool can hand the source
 * out again.
 */
using Velberen.Plugins.Data;
using DG.Tweening;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    public class PooledAudioSource : MonoBehaviour
    {
        enum Audio3dType
        {
            None,
            WorldPosition,
            TargetFollowing
        }

        public Plugins.Data.AudioData m_audioData;
        /// <summary>
        /// -1 means free; otherwise it holds the instance ID of the object that played it, which is
        /// also the key in AudioManager's registry.
        /// </summary>
        public int m_owner;
        AudioSource m_source;
        private AudioPool m_poolParent;
        private Transform m_targetToFollow;
        private Vector3 m_relativePosition;
        private Vector3 m_originalPosition;
        private Audio3dType m_3dType;

        /// <summary>
        /// Seconds of scaled time counted while the source reports playing. AudioManager compares
        /// it with the AudioData tolerance, and DoStop resets it to 0.
        /// </summary>
        private float m_playbackTime = 0f;

        private bool m_isPaused = false;

        public bool IsInUse { get { return m_owner != -1; } }
        public bool IsPaused { get { return m_isPaused; } }
        public float PlaybackPosition { get { return m_playbackTime; } }

        private void Awake()
        {
            m_source = GetComponent<AudioSource>();
            // Runs inside AudioPool's AddComponent call, after the parent was set, so the pool is
            // found here. Add3dParams depends on it for the rolloff curve.
            m_poolParent = GetComponentInParent<AudioPool>();
            if(m_source == null)
            {
                m_source = gameObject.AddComponent<AudioSource>();
            }
            m_source.playOnAwake = false;
        }

        private void Update()
        {
            // While paused, the timer stops and the end-of-clip check is skipped, so a paused
            // source, which is not playing, is not released as if it had finished.
            if (m_isPaused)
            {
                return;
            }

            if (m_3dType == Audio3dType.TargetFollowing)
            {
                if (m_targetToFollow != null && m_targetToFollow.gameObject.activeInHierarchy)
                {
                    // If the target is missing or inactive, the source stays where it was last
                    // placed.
                    transform.position = m_targetToFollow.position + m_relativePosition;
                }
            }
            if (m_source.isPlaying == false)
            {
                Debug.Log("Trata de pararlo");
                // A looping source that is not playing is left as it is rather than released.
                if (m_source.loop == false)
                {
                    DoStop();
                }
            }
            else
            {
                m_playbackTime += Time.deltaTime;
            }
        }

        public void Initialize(AudioData audioData)
        {
            m_audioData = audioData;
            // Recorded once here; Reset3d returns to this position each time the source goes back
            // to 2D.
            m_originalPosition = transform.position;
            SetSourceProperties();
        }

        /// <summary>
        /// Función para resetear los parámetros de sonido 3d
        /// </summary>
        public void Reset3d()
        {
            m_3dType = Audio3dType.None;
            // A blend of 0 is fully 2D, so the position no longer affects how the clip sounds.
            m_source.spatialBlend = 0f;
            m_targetToFollow = null;
            transform.position = m_relativePosition =  m_originalPosition;
        }

        /// <summary>
        /// Función que añade parámetros de sonido en 3d
        /// </summary>
        /// <param name="targetToFollow">Objetivo al que se necesita seguir si no es estático</param>
        /// <param name="relativePosition">Posición relativa del objetivo</param>
        public void Add3dParams(Transform targetToFollow, Vector3 relativePosition)
        {
            m_source.spatialBlend = 1f;
            m_source.SetCustomCurve(AudioSourceCurveType.CustomRolloff, m_poolParent.m_rollOffCurve);
            m_source.rolloffMode = AudioRolloffMode.Custom;
            m_source.minDistance = m_audioData.m_minDistance;

            if (targetToFollow != null)
            {
                m_targetToFollow = targetToFollow;
                m_3dType = Audio3dType.TargetFollowing;
            }
            else
            {
                m_3dType = Audio3dType.WorldPosition;
            }
            // Without a target this is the world position. With a target, Update adds it to the
            // target's position from the next frame on.
            transform.position = m_relativePosition = relativePosition;
        }

        void SetSourceProperties()
        {
            m_source.clip = m_audioData.m_clip;
            m_source.volume = m_audioData.m_volume;
            m_source.loop = m_audioData.m_loop;
            m_source.outputAudioMixerGroup = m_audioData.m_group;
            m_source.dopplerLevel = m_audioData.m_efectoDoppler;
        }

        /// <summary>
        /// Función para reproducir el audio de la pooled audio source con retraso
        /// </summary>
        /// <param name="delay">Tiempo de retraso para la reproducción</param>
        public void PlayDelayed(float delay)
        {
            // Killing the source's tweens drops any pending fade-out, so its callback cannot pause
            // or stop the source after this replay. The volume is reset because that fade may have
            // lowered it.
            m_source.DOKill();
            m_source.volume = m_audioData.m_volume;
            //Aseguran que se reproducirá
            if (gameObject.activeInHierarchy == false)
            {
                gameObject.SetActive(true);
            }

            if(m_audioData.m_initialFadeTime > 0)
            {
                // The fade always starts from 0 and goes up to the AudioData volume.
                m_source.volume = 0f;
                m_source.DOFade(m_audioData.m_volume, m_audioData.m_initialFadeTime);
            }
            m_source.PlayDelayed(delay);
            m_isPaused = false;
        }



        /// <summary>
        /// Función para reproducir el audio de la pooled audio source
        /// </summary>
        public void Play()
        {
            m_source.DOKill();
            m_source.volume = m_audioData.m_volume;
            //Aseguran que se reproducirá
            if (gameObject.activeInHierarchy == false)
            {
                gameObject.SetActive(true);
            }

            if (m_audioData.m_initialFadeTime > 0)
            {
                m_source.volume = 0f;
                m_source.DOFade(m_audioData.m_volume, m_audioData.m_initialFadeTime);
            }
            m_source.Play();
            m_isPaused = false;
        }
        /// <summary>
        /// Función para despausar un pooled audio source
        /// </summary>
        public void Unpause()
        {
            m_source.DOKill();
            m_source.volume = m_audioData.m_volume;
            //Aseguran que se reproducirá
            if (gameObject.activeInHierarchy == false)
            {
                gameObject.SetActive(true);
            }

            if (m_audioData.m_initialFadeTime > 0)
            {
                m_source.volume = 0f;
                m_source.DOFade(m_audioData.m_volume, m_audioData.m_initialFadeTime);
            }
            // Resuming fades in again, like a fresh start, when m_initialFadeTime is above 0.
            m_source.UnPause();
            m_isPaused = false;
        }

        /// <summary>
        /// Función para reproducir el audio de la pooled audio source como un one shot
        /// </summary>
        public void PlayOneShot()
        {
            m_source.DOKill();
            m_source.volume = m_audioData.m_volume;
            //Aseguran que se reproducirá
            if (gameObject.activeInHierarchy == false)
            {
                gameObject.SetActive(true);
            }

            if (m_audioData.m_initialFadeTime > 0)
            {
                m_source.volume = 0f;
                m_source.DOFade(m_audioData.m_volume, m_audioData.m_initialFadeTime);
            }
            // The clip comes straight from the AudioData, and a one-shot ignores the source's loop
            // setting.
            m_source.PlayOneShot(m_audioData.m_clip);

            m_isPaused = false;
        }
        /// <summary>
        /// Función para pausar un pooled audio source
        /// </summary>
        public void Pause()
        {
            if(m_audioData.m_finalFadeTime > 0)
            {
                // With a fade-out, the source keeps playing and Update keeps counting until the
                // fade ends; only then is it paused and flagged.
                Tween fadeOut = m_source.DOFade(0f, m_audioData.m_finalFadeTime);
                fadeOut.onComplete = () =>
                {
                    m_source.Pause();
                    m_isPaused = true;
                };
            }
            else
            {
                m_source.Pause();
                m_isPaused = true;
            }
        }

        public void Stop()
        {
            if (m_audioData.m_finalFadeTime > 0)
            {
                Tween fadeOut = m_source.DOFade(0f, m_audioData.m_finalFadeTime);
                // The release happens when the fade finishes. A play call before then kills the
                // tween and so cancels the release.
                fadeOut.onComplete = DoStop;
            }
            else
            {
                DoStop();
            }
        }

        public void DoStop()
        {
            m_source.Stop();
            m_isPaused = false;
            m_playbackTime = 0;
            gameObject.SetActive(false);
            Reset3d();
            // Removing the source from the registry also sets m_owner back to -1, which is what
            // lets AudioPool.GetAudioSource hand it out again. This needs AudioManager.Instance to
            // exist.
            AudioManager.Instance.RemoveFromRegistry(m_owner, this);
        }
    }
}
