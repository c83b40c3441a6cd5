/*
 * Keeps an inspector-filled array of AudioData assets and returns the first whose asset name
 * matches a requested name. It returns null on empty input or when nothing matches.
 */
using Velberen.Plugins.Data;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/AudioClips")]
    public class AudioClipsContainer : ScriptableObject
    {
        public AudioData[] m_audios;

        /// <summary>
        /// Does a linear scan with case-sensitive string equality, so "Hit" does not match "hit".
        /// The request is logged before the empty check, so empty and null requests are logged as
        /// well.
        /// </summary>
        public AudioData Find(string name)
        {
            Debug.Log("Voy a buscar el AudioData '" + name+"'");
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            for (int i = 0; i < m_audios.Length; i++)
            {
                if (name.Equals(m_audios[i].name))
                {
                    Debug.Log("He encontrado AudioData '" + name  + "'");
                    return m_audios[i];
                }
            }
            Debug.LogWarning($"No se ha podido encontrar AudioData '{name}'");
            return null;
        }
    }
}
