/*
 * Runs a cinematic viewer screen that fades in from black, plays the menu theme and tracks whether
 * two-player mode is available. Initialize subscribes to Rewired controller events, fades from
 * black to clear, sets m_2PModeEnabled from the current state of the second Rewired player, and
 * starts the theme coroutine. Two lambdas on the connect and disconnect events keep that flag
 * current afterwards. Separately, each connection rebuilds m_playersInput from the
 * m_playersListened flags and enables map category 1 for those players.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Rewired;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    public class CinematicViewerManager : UIMainController
    {
        //-------------------------------------------------------------------------------------
        //                                  VARIABLES
        //-------------------------------------------------------------------------------------
        public FadeTrigger      m_fade;

        public GlobalGameStats  m_globalGameStats;

        public AudioData        m_mainMenuTheme;

        /* --------------------------------
            ZPIW INPUT MANAGER
        --------------------------------*/
        public GameObject m_zpiwInputManager;

        /* --------------------------------
            REWIRED
        --------------------------------*/
        //Players
        [EnumToggleButtons]
        public UINavigationScreen.PlayersList   m_playersListened;

        [HideInInspector]
        public List<Player>                     m_playersInput;

        //Usamos esto para la misión final, que pueda jugar C1, C2 o cooperativo
        [HideInInspector] public bool m_2PModeEnabled;

        //-------------------------------------------------------------------------------------
        protected override void Initialize()
        {
            // This handler is added before the lambda below on the same static event, so on each
            // connection the player list is rebuilt first and the two-player check runs after it.
            ReInput.ControllerConnectedEvent += new System.Action<ControllerStatusChangedEventArgs>(OnControllerConnected);
            base.Initialize();
            //Fade
            m_fade.Fade(Color.black, Color.clear, 0.6f);

            //Si hay player 2, con mando y está activo, activamos el modo 2p
            if (ReInput.players.playerCount > 1 && ReInput.players.GetPlayer(1).isPlaying && ReInput.players.GetPlayer(1).controllers.joystickCount > 0)
            {
                // Index 1 is the second Rewired player, and all three tests must pass: a second
                // player that is playing but has zero joysticks leaves the mode off.
                m_2PModeEnabled = true;
            }

            //Event listeners para poder activar o acnullar el modo 2p
            ReInput.ControllerConnectedEvent += (args) =>
            {
                if (ReInput.players.playerCount > 1 && ReInput.players.GetPlayer(1).isPlaying && ReInput.players.GetPlayer(1).controllers.joystickCount > 0)
                {
                    m_2PModeEnabled = true;
                }
            };

            ReInput.ControllerDisconnectedEvent += (args) =>
            {
                // This is the exact negation of the connect test, so the mode turns off as soon as
                // any one condition fails, for example when the joystick count drops from 1 to 0.
                if (ReInput.players.playerCount < 2 || !ReInput.players.GetPlayer(1).isPlaying || ReInput.players.GetPlayer(1).controllers.joystickCount < 1)
                {
                    m_2PModeEnabled = false;
                }
            };

            StartCoroutine(PlayMainTheme());
        }

        /// <summary>
        /// Debido a un error en el audio manager, la musica no suena en el primer "start", es necesario esperar a
        /// que este se inicie de nuevo y reproduzca la musica al segundo start.
        /// </summary>
        private IEnumerator PlayMainTheme()
        {
            // Playing waits until the end of the current frame rather than happening inside
            // Initialize.
            yield return new WaitForEndOfFrame();
            AudioManager.Instance.Play(this, m_mainMenuTheme);
        }

        //-------------------------------------------------------------------------------------
        protected void OnControllerConnected(ControllerStatusChangedEventArgs args)
        {
            // Rebuilds the listened players, then enables every map in category id 1 for each of
            // them, using the Rewired overload that takes a state and a category id.
            SetPlayersToListenTo();
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                if (m_playersInput[i].controllers != null)
                    m_playersInput[i].controllers.maps.SetMapsEnabled(true, 1);
            }
        }

        //-------------------------------------------------------------------------------------
        private void SetPlayersToListenTo()
        {
            // A new list on each call means repeated connections never add the same player twice.
            m_playersInput = new List<Player>();
            // The flags are tested bit by bit, so with both P1 and P2 set the list holds players 0
            // and 1 in that order.
            if ((m_playersListened & UINavigationScreen.PlayersList.P1) == UINavigationScreen.PlayersList.P1)
            {
                m_playersInput.Add(ReInput.players.GetPlayer(0));
            }

            if ((m_playersListened & UINavigationScreen.PlayersList.P2) == UINavigationScreen.PlayersList.P2)
            {
                m_playersInput.Add(ReInput.players.GetPlayer(1));
            }
        }
    }
}
