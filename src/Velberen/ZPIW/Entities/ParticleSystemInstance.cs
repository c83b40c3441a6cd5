/*
 * Keeps a particle effect's child systems together so they can be paused, resumed and destroyed on
 * timers that stand still while the m_isPaused flag is true. Awake collects the children into
 * parallel lists and, unless m_notDestroy is set, derives m_lifetime and whether the effect loops.
 * OnEnable restores the saved emission rates, registers with SceneParticleSystemManager and, for
 * an effect that is not looping, not kept and not paused, starts the countdown. When the countdown
 * ends, DisableParticles stops emission and destroys the object once the longest particle lifetime
 * has passed, so particles already emitted can finish.
 */
using Velberen.Plugins.Utils;
using PelvaNix;
using Velberen.ZPIW.Managers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class ParticleSystemInstance : PooledObject
    {
        public BoolVariable m_isPaused;
        public bool m_debug;
        public bool m_looping;
        public bool m_notDestroy; // Para ParticleSystems al final de otros GameObjects, o cosas permanentes en el Level
        public bool m_ignoreLoops;//Poner en true para interrumpir sus loops hijos ( En ese caso, el Particle duraría lo que el hijo con mayor duración sumado a la demora)
        bool m_alreadyStopped = false;
        /// <summary>
        /// Longest child duration plus largest start delay, in seconds; stays 0 when m_notDestroy
        /// is set. Example: children with duration 2 and delay 0.5, and duration 1 and delay 3,
        /// give max(2.5, 4) = 4.
        /// </summary>
        float m_lifetime;

        /// <summary>
        /// The three lists are parallel: entry i of each describes the same child, and Pause,
        /// Resume and OnEnable index them together.
        /// </summary>
        public List<ParticleSystem> m_childrenSystems;
        public List<bool> m_childrenSystemsPlayingStates;
        public List<float> m_childrenSystemsEmissionRates;


        private void Awake ()
        {
            // Guardo en una lista todas las partículas hijas, por si el objeto está apagado.
            m_childrenSystems = new List<ParticleSystem> ();
            m_childrenSystemsPlayingStates = new List<bool> ();

            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem> ())
            {
                m_childrenSystems.Add (ps);
                m_childrenSystemsPlayingStates.Add (false);
                m_childrenSystemsEmissionRates.Add (ps.emissionRate);
            }

            if (!m_notDestroy)
            {
                m_lifetime = 0.0f;
                foreach (ParticleSystem ps in m_childrenSystems)
                {
                    ParticleSystem.MainModule main = ps.main;
                    // Any looping child marks the whole effect as looping, which makes OnEnable
                    // skip the automatic countdown, unless m_ignoreLoops is set.
                    if (main.loop && !m_ignoreLoops)
                    {
                        m_looping = true;
                    }
                    if ((main.duration + main.startDelay.constantMax) > m_lifetime)
                    {
                        m_lifetime = (main.duration + main.startDelay.constantMax);
                    }
                }

            }
        }

        private void OnEnable ()
        {
            m_alreadyStopped = true;
            int childIndex = 0;

            foreach (ParticleSystem ps in m_childrenSystems)
            {
                // Puts back the emission rate recorded for this child, matched by its position in
                // the list.
                ps.emissionRate = m_childrenSystemsEmissionRates[childIndex];
                childIndex++;
            }

            // An effect enabled while the game is paused pauses its children at once, and the
            // check below then gives it no countdown.
            if (m_isPaused.Value)
                Pause ();

            if (SceneParticleSystemManager.Instance != null)
            {
                SceneParticleSystemManager.Instance.RegisterInstance (this);
            }

            if (!m_looping && !m_notDestroy && !m_isPaused.Value)
            {
                StartCoroutine (AutoDestruction ());
            }
        }

        private void OnDisable ()
        {
            if (SceneParticleSystemManager.Instance != null)
            {
                SceneParticleSystemManager.Instance.UnregisterInstance (this);
            }

            // Clearing the flags keeps a later Resume from replaying children that were paused
            // before the object was disabled.
            for (int i = 0; i < m_childrenSystemsPlayingStates.Count; i++)
            {
                m_childrenSystemsPlayingStates[i] = false;
            }
            enabled = true;
        }

        // Métodos para pausa selectiva de partículas
        public void Pause ()
        {
            // Children that are not playing are marked false so that Resume leaves them stopped.
            for (int i = 0; i < m_childrenSystems.Count; i++)
            {
                if (m_childrenSystems[i].isPlaying)
                {
                    m_childrenSystems[i].Pause ();
                    m_childrenSystemsPlayingStates[i] = true;
                }
                else
                {
                    m_childrenSystemsPlayingStates[i] = false;
                }
            }
        }

        public void Resume ()
        {
            for (int i = 0; i < m_childrenSystems.Count; i++)
            {
                if (m_childrenSystemsPlayingStates[i])
                {
                    m_childrenSystems[i].Play ();
                }
            }
        }

        /// <summary>
        /// Waits m_lifetime times cyclesBeforeDestroy unpaused seconds, then destroys the object
        /// without the fade-out of DisableParticles; for example 4 s and 3 cycles give 12 s.
        /// </summary>
        public void DestroyAfterCycles (int cyclesBeforeDestroy)
        {
            StartCoroutine (AutoDestruction (cyclesBeforeDestroy));
        }

        public void DisableParticles ()
        {
            float maxLifetime = 0.0f;
            int childrenCount = 0;
            foreach (ParticleSystem ps in m_childrenSystems)
            {
                ps.Stop (true, ParticleSystemStopBehavior.StopEmitting);
                m_alreadyStopped = true;

                ParticleSystem.MainModule childMain = ps.main;
                // The wait uses the largest possible start lifetime so the last emitted particle
                // can expire; start lifetimes of 1.5 and 3 give a 3 second wait.
                if (childMain.startLifetime.constantMax > maxLifetime)
                {
                    maxLifetime = childMain.startLifetime.constantMax;
                }
                childrenCount++;
                if (m_debug) Debug.Log ("<color=#FFFAD9>Desactivadas particulas: </color>" + ps.name);
            }
            if (m_debug) Debug.Log ("<color=#FFE188>Se va a desactivar con " + maxLifetime + "s de espera el sistema d eparticulas: </color>" + name);
            // Coroutines cannot be started on an inactive object, so an inactive effect is only
            // stopped here.
            if (gameObject.activeSelf)
                StartCoroutine (AutoDestructAt (maxLifetime));
        }

        public Coroutine WaitForSecondsWithPause (float time)
        {
            return StartCoroutine (PauseRoutine (time));
        }

        IEnumerator AutoDestructAt (float time)
        {
            yield return WaitForSecondsWithPause (time);
            Destroy (gameObject, 0.0f);
            yield return null;
        }

        IEnumerator AutoDestruction ()
        {
            yield return WaitForSecondsWithPause (m_lifetime);
            if (!m_looping)
            {
                DisableParticles ();
            }
            yield return null;
        }

        IEnumerator AutoDestruction (int cyclesBeforeDestroy)
        {
            yield return WaitForSecondsWithPause (m_lifetime * (cyclesBeforeDestroy));
            Destroy (gameObject, 0.0f);
            yield return null;
        }

        /// <summary>
        /// Subtracts frame time only on frames where m_isPaused is false, so paused time does not
        /// count, and the flag is read after each yield. A time of 0 or less skips the loop and
        /// only waits for the end of the frame; 1 second at 60 fps unpaused ends after about 60
        /// frames.
        /// </summary>
        public IEnumerator PauseRoutine (float time)
        {
            while (time > 0)
            {
                yield return null;
                if (!m_isPaused.Value)
                {
                    time -= Time.deltaTime;
                }
            }
            yield return new WaitForEndOfFrame ();
        }
    }
}
