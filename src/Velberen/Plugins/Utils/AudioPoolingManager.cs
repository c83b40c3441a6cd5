using Velberen.Plugins.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    public class AudioPoolingManager : MonoBehaviour
    {
        public static AudioPoolingManager Instance;

        [SerializeField]
        private GameObject m_defaultAudioPoolPrefab;

        private Dictionary<AudioData, AudioPool> m_pooledAudios;

        private void Awake()
        {
            Instance = this;
            m_pooledAudios = new Dictionary<AudioData, AudioPool>();
        }

        /// <summary>
        /// Función para crear un pool de audio
        /// </summary>
        public bool CreatePool(AudioData audioData, int initialAmount, int maxAmount)
        {
            if (m_pooledAudios.ContainsKey(audioData))
            {
                return false;
            }

            // The prefab must carry an AudioPool component, otherwise pool is null and Initialize
            // throws.
            AudioPool pool = Instantiate(m_defaultAudioPoolPrefab).GetComponent<AudioPool>();
            pool.name = "[PooledAudio] " + audioData.name;
            pool.Initialize(audioData, initialAmount, maxAmount);
            m_pooledAudios.Add(audioData, pool);
            return true;
        }

        /// <summary>
        /// Función para pedir un pooled audio source dado un AudioData, el pooled audio source puede ser nulo
        /// </summary>
        /// <param name="audioData">AudioData necesario para pedir una pooled audio source</param>
        /// <returns>Pooled audio source, puede ser nulo</returns>
        public PooledAudioSource GetSourceWithAudio(AudioData audioData)
        {
            // Null before Awake has run, for example if asked for a source from another object's
            // Awake that runs earlier.
            if (m_pooledAudios == null)
            {
                return null;
            }
            if (!m_pooledAudios.ContainsKey(audioData))
            {
                // A pool created on demand starts with one source and grows up to the AudioData's
                // m_maxBeingPlayed.
                CreatePool(audioData, 1, audioData.m_maxBeingPlayed);
            }

            return m_pooledAudios[audioData].GetAudioSource();
        }
    }
}
