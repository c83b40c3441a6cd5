using Velberen.Plugins.Data;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// Clase para manejar los sonidos
    /// </summary>
    [RequireComponent(typeof(AudioPoolingManager))]
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake with no duplicate check, so the last AudioManager to wake is the one every
        /// PooledAudioSource reports to when it stops.
        /// </summary>
        public static AudioManager Instance;

        [SerializeField]
        private AudioMixer m_audioMixer;

        public AudioMixer audioMixer { get { return m_audioMixer; } }

        private AudioPoolingManager m_audioPoolingManager;

        //Diccionario que registra los dueños de los sonidos, el dueño es un GameObject como puede ser un efecto como un arma, etc
        //El dueño es el ID del objeto, la lista de fuentes son todos los que se están utilizando
        private Dictionary<int, List<PooledAudioSource>> m_registry;

        private void Awake()
        {
            m_audioPoolingManager = GetComponent<AudioPoolingManager>();
            m_registry = new Dictionary<int, List<PooledAudioSource>>();
            Instance = this;
        }

        /// <summary>
        /// Función para limpiar del registro una fuente para que otro se la pueda usar
        /// </summary>
        /// <param name="owner">Dueño de la fuente que se le quitará (ID del objeto del dueño)</param>
        /// <param name="source">Fuente a la que se le quitará el dueño</param>
        public void RemoveFromRegistry(int owner, PooledAudioSource source)
        {
            // Cleared first, so IsInUse turns false and the pool can hand this source out again
            // even when the registry lookup below only logs a warning.
            source.m_owner = -1;

            // The indexer throws KeyNotFoundException if the owner was never registered. An owner
            // key whose list has emptied stays in the dictionary.
            if (m_registry[owner].Count < 1)
            {
                Debug.LogWarning("AudioManger > Se ha intentado quitar del registro el PooledAudioSource " + source.name + " pero el registro está vacio");
                return;
            }

            if (m_registry[owner].Contains(source))
            {
                m_registry[owner].Remove(source);
            }
            else
            {
                Debug.LogWarning("AudioManger > Se ha intentado quitar del registro el PooledAudioSource " + source.name);
            }
            
        }
        /// <summary>
        /// Función para reproducir un sonido después de un tiempo definido
        /// </summary>
        /// <param name="soundPlayer">Objeto que está reproduciendo el sonido</param>
        /// <param name="sound">AudioData que se va a reproducir</param>
        /// <param name="delay">Tiempo en segundos para reproducir</param>
        /// <param name="is3d">Si se va a reproducir en 3d o no</param>
        /// <param name="followedTarget">Si se reproduce en 3d, puede seguir a un transform</param>
        /// <param name="relativePosition">Si se reproduce en 3d, tiene una posición guardada relativa al followedTransform (Si es nulo, sólo es la posición del gameObject donde suena)</param>
        public void PlayDelayed(Object soundPlayer, AudioData sound, float delay, bool is3d = false, Transform followedTarget = null, Vector3 relativePosition = default(Vector3))
        {
            if (sound == null)
            {
                Debug.LogWarning("Se ha intentado reproducir un AudioData nulo");
                return;
            }
            if (soundPlayer == null)
            {
                Debug.LogWarning("El dueño de la reproducción del AudioData " + sound.name + " no puede ser nulo");
                return;
            }

            // The same owner replaying the same AudioData restarts its existing source, so one
            // owner never holds two sources for one sound.
            PooledAudioSource sourceWithSound = OwnsSourceWithSound(soundPlayer, sound);
            if (sourceWithSound != null)
            {
                if (is3d)
                {
                    sourceWithSound.Add3dParams(followedTarget, relativePosition);
                }
                else
                {
                    sourceWithSound.Reset3d();
                }
                // A delayed play skips the ToleranceBetweenClips and Interruption rules that Play
                // and PlayOneShot apply.
                sourceWithSound.PlayDelayed(delay);
                return;
            }

            // Returns null once the pool for this AudioData already holds its maximum of sources,
            // and then nothing plays.
            PooledAudioSource newPooledAudio = m_audioPoolingManager.GetSourceWithAudio(sound);
            if (newPooledAudio != null)
            {
                TryAddNewSource(soundPlayer, newPooledAudio);
                // The owner id must be set before playing. IsInUse depends on it, and DoStop uses
                // it to find the registry entry to remove.
                newPooledAudio.m_owner = soundPlayer.GetInstanceID();
                if (is3d)
                {
                    newPooledAudio.Add3dParams(followedTarget, relativePosition);
                }
                else
                {
                    newPooledAudio.Reset3d();
                }
                newPooledAudio.PlayDelayed(delay);
            }
        }
        /// <summary>
        /// Función para realizar la reproducción de un sonido
        /// </summary>
        /// <param name="soundPlayer">Objeto que está reproduciendo el sonido</param>
        /// <param name="sound">AudioData que se va a reproducir</param>
        /// <param name="is3d">Si se va a reproducir en 3d o no</param>
        /// <param name="followedTarget">Si se reproduce en 3d, puede seguir a un transform</param>
        /// <param name="relativePosition">Si se reproduce en 3d, tiene una posición guardada relativa al followedTransform (Si es nulo, sólo es la posición del gameObject donde suena)</param>
        public void Play(Object soundPlayer, AudioData sound, bool is3d = false, Transform followedTarget = null, Vector3 relativePosition = default(Vector3))
        {
            if (sound == null)
            {
                Debug.LogWarning("Se ha intentado reproducir un AudioData nulo");
                return;
            }
            if (soundPlayer == null)
            {
                Debug.LogWarning("El dueño de la reproducción del AudioData " + sound.name + " no puede ser nulo");
                return;
            }
            // ToleranceBetweenClips drops this request if any owner's source of the same AudioData
            // is still within its first m_tolerance seconds. Interruption stops those sources
            // instead, so with a tolerance of 0.2 a source already 0.5 s in keeps playing
            // alongside the new one.
            if(sound.m_playbackMode == AudioData.PlaybackMode.ToleranceBetweenClips)
            {
                if (JustPlayed(sound)) return;
            }
            else if(sound.m_playbackMode == AudioData.PlaybackMode.Interruption)
            {
                StopAllSourcesWithAudio(sound);
            }

            // The Interruption stop above may fade out or stop this same source. Replaying it here
            // races with that fade or deactivation.
            PooledAudioSource sourceWithSound = OwnsSourceWithSound(soundPlayer, sound);
            if (sourceWithSound != null)
            {
                if (is3d)
                {
                    sourceWithSound.Add3dParams(followedTarget, relativePosition);
                }
                else
                {
                    sourceWithSound.Reset3d();
                }
                sourceWithSound.Play();
                return;
            }


            PooledAudioSource newPooledAudio = m_audioPoolingManager.GetSourceWithAudio(sound);
            if (newPooledAudio != null)
            {
                TryAddNewSource(soundPlayer, newPooledAudio);
                newPooledAudio.m_owner = soundPlayer.GetInstanceID();
                if (is3d)
                {
                    newPooledAudio.Add3dParams(followedTarget, relativePosition);
                }
                else
                {
                    newPooledAudio.Reset3d();
                }
                newPooledAudio.Play();
            }
        }

        /// <summary>
        /// Función para realizar la reproducción de un one shot de un sonido
        /// </summary>
        /// <param name="soundPlayer">Objeto que está reproduciendo el sonido</param>
        /// <param name="sound">AudioData que se va a reproducir</param>
        /// <param name="is3d">Si se va a reproducir en 3d o no</param>
        /// <param name="followedTarget">Si se reproduce en 3d, puede seguir a un transform</param>
        /// <param name="relativePosition">Si se reproduce en 3d, tiene una posición guardada relativa al followedTransform (Si es nulo, sólo es la posición del gameObject donde suena)</param>
        public void PlayOneShot(Object soundPlayer, AudioData sound, bool is3d = false, Transform followedTarget = null, Vector3 relativePosition = default(Vector3))
        {
            if (sound == null)
            {
                Debug.LogWarning("Se ha intentado reproducir un AudioData nulo");
                return;
            }
            if (soundPlayer == null)
            {
                Debug.LogWarning("El dueño de la reproducción del AudioData " + sound.name + " no puede ser nulo");
                return;
            }
            if (sound.m_playbackMode == AudioData.PlaybackMode.ToleranceBetweenClips)
            {
                if (JustPlayed(sound)) return;
            }
            else if (sound.m_playbackMode == AudioData.PlaybackMode.Interruption)
            {
                StopAllSourcesWithAudio(sound);
            }

            PooledAudioSource sourceWithSound = OwnsSourceWithSound(soundPlayer, sound);
            if (sourceWithSound != null)
            {
                if (is3d)
                {
                    sourceWithSound.Add3dParams(followedTarget, relativePosition);
                }
                else
                {
                    sourceWithSound.Reset3d();
                }
                // With an owned source this calls PlayOneShot on the same AudioSource again, so
                // the clip can overlap itself on that one source.
                sourceWithSound.PlayOneShot();
                return;
            }

            PooledAudioSource newPooledAudio = m_audioPoolingManager.GetSourceWithAudio(sound);
            if (newPooledAudio != null)
            {
                TryAddNewSource(soundPlayer, newPooledAudio);
                newPooledAudio.m_owner = soundPlayer.GetInstanceID();
                if (is3d)
                {
                    newPooledAudio.Add3dParams(followedTarget, relativePosition);
                }
                else
                {
                    newPooledAudio.Reset3d();
                }
                newPooledAudio.PlayOneShot();
            }
        }
        /// <summary>
        /// Funcion para pausar un audio
        /// </summary>
        /// <param name="soundPlayer">Objeto que está reproduciendo el sonido, necesario para realizar la comparación</param>
        /// <param name="sound">AudioData que se va a pausar</param>
        public void Pause(Object soundPlayer, AudioData sound)
        {
            if (sound == null)
            {
                Debug.LogWarning("Se ha intentado pausar un AudioData nulo");
                return;
            }
            if (soundPlayer == null)
            {
                Debug.LogWarning("El dueño de la reproducción del AudioData " + sound.name + " no puede ser nulo");
                return;
            }

            // Only the given owner's source for this AudioData is affected. Other owners playing
            // the same sound keep playing.
            PooledAudioSource sourceWithSound = OwnsSourceWithSound(soundPlayer, sound);
            if (sourceWithSound != null)
            {
                sourceWithSound.Pause();
            }
        }

        /// <summary>
        /// Funcion para parar un audio
        /// </summary>
        /// <param name="soundPlayer">Objeto que está reproduciendo el sonido, necesario para realizar la comparación</param>
        /// <param name="sound">AudioData que se va a parar</param>
        public void Stop(Object soundPlayer, AudioData sound)
        {
            if (sound == null)
            {
                Debug.LogWarning("Se ha intentado parar un AudioData nulo");
                return;
            }
            if (soundPlayer == null)
            {
                Debug.LogWarning("El dueño de la reproducción del AudioData " + sound.name + " no puede ser nulo");
                return;
            }

            PooledAudioSource sourceWithSound = OwnsSourceWithSound(soundPlayer, sound);
            if (sourceWithSound != null)
            {
                sourceWithSound.Stop();
            }
        }
        /// <summary>
        /// Funcion para despausar todos los audios que tengan la perspectiva de que le afecte la pausa
        /// </summary>
        public void UnpauseAll()
        {
            // The values are copied into a new list before looping. Unpause calls no registry
            // code, but Stop inside StopAllSourcesWithAudio can remove entries when there is no
            // fade.
            List<List<PooledAudioSource>> registryValues = new List<List<PooledAudioSource>>(m_registry.Values);
            for (int i = 0; i < registryValues.Count; i++)
            {
                for (int j = 0; j < registryValues[i].Count; j++)
                {
                    // Only sources whose AudioData opts in with m_affectedByPause are resumed, so
                    // sounds meant to keep playing during a game pause are left alone.
                    if (registryValues[i][j].m_audioData.m_affectedByPause && registryValues[i][j].IsPaused)
                    {
                        registryValues[i][j].Unpause();
                    }
                }
            }
        }
        /// <summary>
        /// Funcion para pausar todos los audios que tengan la perspectiva de que le afecte la pausa
        /// </summary>
        public void PauseAll()
        {
            List<List<PooledAudioSource>> registryValues = new List<List<PooledAudioSource>>(m_registry.Values);
            for (int i = 0; i < registryValues.Count; i++)
            {
                for (int j = 0; j < registryValues[i].Count; j++)
                {
                    // IsInUse only means an owner is set. With a final fade, IsPaused becomes true
                    // only when the fade ends, so calling UnpauseAll before then resumes nothing.
                    if (registryValues[i][j].m_audioData.m_affectedByPause && registryValues[i][j].IsInUse)
                    {
                        registryValues[i][j].Pause();
                    }
                }
            }
        }
        /// <summary>
        /// Función para comprobar si el AudioData se está reproduciendo dentro de su tolerancia
        /// </summary>
        bool JustPlayed(AudioData audioData)
        {
            foreach (List<PooledAudioSource> sources in m_registry.Values)
            {
                for (int j = 0; j < sources.Count; j++)
                {
                    if (sources[j].m_audioData == audioData && sources[j].IsInUse)
                    {
                        // PlaybackPosition counts seconds since play began on this source. It is
                        // only reset on DoStop, not when the same source is replayed.
                        if(sources[j].PlaybackPosition <= audioData.m_tolerance)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Función para parar todos los sonidos utilizando el AudioData
        /// </summary>
        /// <param name="audioData">AudioData que se utilizará para parar los PooledAudioSources</param>
        void StopAllSourcesWithAudio(AudioData audioData)
        {
            // Stop can reach DoStop at once when there is no final fade, and that removes items
            // from the registry lists being walked. The outer list is a copy, but the inner lists
            // are the live ones.
            List<List<PooledAudioSource>> registryValues = new List<List<PooledAudioSource>>(m_registry.Values);
            for (int i = 0; i < registryValues.Count; i++)
            {
                for (int j = 0; j < registryValues[i].Count; j++)
                {
                    if (registryValues[i][j].m_audioData == audioData && registryValues[i][j].IsInUse)
                    {
                        // Only sources still inside their first m_tolerance seconds are
                        // interrupted. Older instances of the sound continue.
                        if (registryValues[i][j].PlaybackPosition <= audioData.m_tolerance)
                        {
                            Debug.Log("Evaluado: " + registryValues[i][j].PlaybackPosition);
                            Debug.Log("Tolerancia: " + audioData.m_tolerance);
                            Debug.Log("Diferencia: "+ (registryValues[i][j].PlaybackPosition - audioData.m_tolerance) + " segundos");

                            registryValues[i][j].Stop();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Función para comprbar si un soundPlayer ya tiene un sonido reservado
        /// </summary>
        /// <param name="soundPlayer">Reproductor de audio</param>
        /// <param name="sound">AudioData a comprobar</param>
        /// <returns>Fuente que posee el AudioData, si no la tiene, es nulo</returns>
        private PooledAudioSource OwnsSourceWithSound(Object soundPlayer, AudioData sound)
        {
            // Matches by AudioData reference. Returns the first owned source for that sound
            // whether or not it is still playing.
            if (m_registry.ContainsKey(soundPlayer.GetInstanceID()))
            {
                List<PooledAudioSource> mySources = m_registry[soundPlayer.GetInstanceID()];
                for (int i = 0; i < mySources.Count; i++)
                {
                    if (mySources[i].m_audioData == sound)
                    {
                        return mySources[i];
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Función que tratar de añadir al diccionario una relación
        /// </summary>
        /// <param name="soundPlayer">Reproductor de audio al que se le añadirá la fuente</param>
        /// <param name="source">Fuente que se añadirá al diccionario de registro</param>
        private void TryAddNewSource(Object soundPlayer, PooledAudioSource source)
        {
            // Creates the owner's list on first use, so later plays by this owner add to the same
            // list.
            if (!m_registry.ContainsKey(soundPlayer.GetInstanceID()))
            {
                m_registry.Add(soundPlayer.GetInstanceID(), new List<PooledAudioSource>());
            }

            m_registry[soundPlayer.GetInstanceID()].Add(source);
        }

        /// <summary>
        /// valueId must be the name of a parameter exposed on the mixer. The value is written
        /// directly in the mixer's units. A transition time of zero or less applies it at once
        /// without a tween.
        /// </summary>
        void SetGroupVolume(string valueId, float newVolume, float transitionTime = 0f)
        {
            if (transitionTime > 0)
            {
                m_audioMixer.DOSetFloat(valueId, newVolume, transitionTime);
            }
            else
            {
                m_audioMixer.SetFloat(valueId, newVolume);
            }
        }

        public void SetFXVolume(float volume, float transitionTime = 0f)
        {
            SetGroupVolume("FX", volume, transitionTime);
        }

        public void SetAmbientSongsVolume(float volume, float transitionTime = 0f)
        {
            SetGroupVolume("Ambient", volume, transitionTime);
        }
    }
}
