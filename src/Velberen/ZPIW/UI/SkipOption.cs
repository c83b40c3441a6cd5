/*
 * Shows a blinking skip prompt during a cutscene and, when skipped or when the director stops,
 * fades the screen out and lets the scene loader move on. Player 0's "Confirm" release and pointer
 * presses both skip, but only while the loader does not already allow the next scene. When no
 * SceneLoader exists, skipping always goes ahead. Quitting pauses all audio, fades m_generalFade
 * to opaque, then pauses the director, raises background loading priority and sets
 * CanGoToNextScene. The flag is set on the SceneLoader, or on the DebugCinematicLoader when there
 * is no SceneLoader. m_alreadyQuitting limits this to one run.
 */
using System;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Managers;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using UnityEngine.UI;


namespace Velberen.ZPIW.UI
{
    public class SkipOption : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Image            m_buttonIcon;
        public Image            m_generalFade;
        
        //-------------------------------------------------------------------//
        // Loading Screen variables
        //-------------------------------------------------------------------//
        public float            m_flickerFrequency      = 0.5f;
        /// <summary>
        /// m_flickerFrequency is the time in seconds between blink toggles; this is the length of
        /// the fade to opaque.
        /// </summary>
        public float            m_generalFadeDuration   = 2f;

        //-------------------------------------------------------------------//
        // GENERIC VARIABLES
        //-------------------------------------------------------------------//
        private PlayableDirector        m_director;
        private Text                    m_text;
        private Color                   m_textColor;

        private SceneLoader             m_sceneLoader;

        /// <summary>
        /// Set on the first quit so later skips and director stops do nothing.
        /// </summary>
        private bool                    m_alreadyQuitting;
        private float                   m_currentTime;

        private DebugCinematicLoader    m_debugCinematicLoader;

        //-------------------------------------------------------------------//
        // Metodos de unity
        //-------------------------------------------------------------------//
        void Start()
        {
            m_text      = GetComponent<Text>();
            m_director  = FindObjectOfType<PlayableDirector>();
            // A cutscene that plays to its end takes the same fade-out path as a skip.
            m_director.stopped += DirectorOnStopped;
            m_sceneLoader = FindObjectOfType<SceneLoader>();
            // The debug loader is looked up only when no SceneLoader is found, and it is used in
            // place of the SceneLoader when quitting.
            if (m_sceneLoader == null)
            {
                m_debugCinematicLoader = FindObjectOfType<DebugCinematicLoader>();
            }
            m_textColor = m_text.color;
            // The first blink toggle comes one full period after Start.
            m_currentTime = m_flickerFrequency;
        }

        private void DirectorOnStopped(PlayableDirector obj)
        {
            QuitCutScene();
        }

        // Activamos solo en el on enable para no activarlo si pausamos el juego
        void OnEnable()
        {
            // The input listener is tied to enable and disable, so while the object is disabled
            // the Confirm button does nothing.
            Player currPlayer = ReInput.players.GetPlayer(0);
            currPlayer.AddInputEventDelegate(OnSkipButton, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased, "Confirm");
        }

        void OnDisable()
        {
            Player currPlayer = ReInput.players.GetPlayer(0);
            currPlayer.RemoveInputEventDelegate(OnSkipButton);
        }

        // Update is called once per frame
        void Update()
        {
            // Condicion para controlar el titilar del texto y del icono del boton.

            if (m_currentTime <= 0)
            {
                m_currentTime = m_flickerFrequency;
                // The text swaps between its original colour and clear, and the icon follows it:
                // white while the text shows, clear while it is hidden. At 0.5 each state lasts
                // half a second.
                m_text.color = m_text.color.Equals(m_textColor) ? Color.clear : m_textColor;
                m_buttonIcon.color = m_text.color.Equals(m_textColor) ? Color.white : Color.clear;
            }

            m_currentTime -= Time.deltaTime;
        }

        // Bloque de codigo que detecta la presencia del mouse para detectar si se oprime con el.
        public void OnPointerDown(PointerEventData eventData)
        {
            if (m_sceneLoader == null)
            {
                QuitCutScene();
                return;
            }

            // When the loader already allows the next scene, a skip has no further effect.
            if (!m_sceneLoader.CanGoToNextScene)
            {
                QuitCutScene();
            }

        }

        public void OnSkipButton(InputActionEventData data)
        {
            if (m_sceneLoader == null)
            {
                QuitCutScene();
                return;
            }

            if (!m_sceneLoader.CanGoToNextScene)
            {
                QuitCutScene();
            }
        }

        private void QuitCutScene()
        {
            if (!m_alreadyQuitting)
            {
                m_alreadyQuitting = true;
                // Audio stops at once; the director keeps running until the fade completes.
                AudioManager.Instance.PauseAll();
                m_generalFade.DOFade(1, m_generalFadeDuration).onComplete += ()=>
                {
                    m_director.Pause();
                    // Raises the priority of background loading operations before letting the
                    // loader move on.
                    Application.backgroundLoadingPriority = ThreadPriority.High;
                    if (m_sceneLoader == null)
                    {
                        m_debugCinematicLoader.CanGoToNextScene = true;
                    }
                    else
                    {
                        m_sceneLoader.CanGoToNextScene = true;
                    }
                }; 
            }
        }
        
        //Al no presionar con el botón derecho, el botón izquierdo o al alejar el mouse no hace nada.
        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
