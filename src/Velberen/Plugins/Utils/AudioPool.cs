/*
 * Keeps a capped set of PooledAudioSource children for one AudioData. It hands out a free source,
 * or creates a new one until the cap is reached. A source counts as free while its m_owner is -1:
 * AudioManager claims it by setting the owner, and DoStop frees it again.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// Clase que representa un pool de un audio específico
    /// </summary>
    public class AudioPool : MonoBehaviour
    {
        private Plugins.Data.AudioData m_audioData;
        private List<PooledAudioSource> m_pooledAudioSources;
        private int m_maxAmount;
        /// <summary>
        /// Defaults to a line from (0,0) to (1,0). Each child's Add3dParams reads it as its custom
        /// rolloff curve.
        /// </summary>
        public AnimationCurve m_rollOffCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
        public void Initialize(Plugins.Data.AudioData audioData, int initialAmount, int maxAmount)
        {
            m_audioData = audioData;
            m_maxAmount = maxAmount;
            m_pooledAudioSources = new List<PooledAudioSource>();

     

            // CreatePooledAudioSource refuses to go past maxAmount, so initialAmount 5 with
            // maxAmount 3 creates 3 sources and logs 2 warnings.
            for (int i = 0; i < initialAmount; i++)
            {
                CreatePooledAudioSource();
            }
        }
        public PooledAudioSource GetAudioSource()
        {
            for (int i = 0; i < m_pooledAudioSources.Count; i++)
            {
                if (!m_pooledAudioSources[i].IsInUse)
                {
                    m_pooledAudioSources[i].gameObject.SetActive(true);
                    return m_pooledAudioSources[i];
                }
            }

            // Returns null, with a warning, once the pool holds maxAmount sources and all of them
            // are owned. A newly created source starts inactive until a play call activates it.
            PooledAudioSource newSorce = CreatePooledAudioSource();
            return newSorce;
        }

        public PooledAudioSource GetUsedAudioSource()
        {
            for (int i = 0; i < m_pooledAudioSources.Count; i++)
            {
                if (m_pooledAudioSources[i].IsInUse)
                {
                    return m_pooledAudioSources[i];
                }
            }

            return null;
        }

        public List<PooledAudioSource> GetAllUsedAudioSource()
        {
           
            List<PooledAudioSource> allPooled = new List<PooledAudioSource>();

            // Filters on the object being active in the hierarchy rather than on IsInUse.
            for (int i = 0; i < m_pooledAudioSources.Count; i++)
            {
                if (m_pooledAudioSources[i].gameObject.activeInHierarchy)
                {
                    allPooled.Add(m_pooledAudioSources[i]);
                }
            }

            return allPooled;
        }

        private PooledAudioSource CreatePooledAudioSource()
        {
            if (m_pooledAudioSources.Count < m_maxAmount)
            {
                GameObject newSound = new GameObject(m_audioData.name);
                // The parent is set before AddComponent because the source's Awake runs inside
                // AddComponent and finds this pool with GetComponentInParent.
                newSound.transform.parent = transform;
                PooledAudioSource sound = newSound.AddComponent<PooledAudioSource>();
                sound.m_owner = -1;
                sound.Initialize(m_audioData);
                newSound.SetActive(false);
                m_pooledAudioSources.Add(sound);
                return sound;
            }
            else
            {
                Debug.LogWarning("Se ha llegado al máximo de pooled audios para el audio " + m_audioData.name);
                return null;
            }
        }
    }
}
