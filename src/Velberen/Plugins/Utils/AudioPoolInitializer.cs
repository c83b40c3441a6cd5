/*
 * On Start, asks the sibling AudioPoolingManager to build one pool per inspector entry; by then
 * that manager's Awake has already made its dictionary. An AudioData listed twice keeps only its
 * first pool, since CreatePool returns false for a known key.
 */
using Velberen.Plugins.Data;
using DG.Tweening;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [RequireComponent(typeof(AudioPoolingManager))]
    public class AudioPoolInitializer : MonoBehaviour
    {

        public AudioPoolInitializerField[] m_poolsToInitialize;

        private AudioPoolingManager m_poolingManager;

        private void Start()
        {
            m_poolingManager = GetComponent<AudioPoolingManager>();
            InitializePool();
        }

        void InitializePool()
        {
            foreach (AudioPoolInitializerField pool in m_poolsToInitialize)
            {
                m_poolingManager.CreatePool(pool.m_audioData, pool.m_minAmount, pool.m_maxAmount);
            }
        }

        [Serializable]
        public class AudioPoolInitializerField
        {
            public AudioData m_audioData;

            /// <summary>
            /// Passed to AudioPool.Initialize as the initial count and the cap.
            /// </summary>
            public int m_minAmount = 5, m_maxAmount = 10;
        }
    }

}
