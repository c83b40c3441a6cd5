using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using Rewired;
#if UNITY_SWITCH
using nn.hidaudio;
using nn.hid;
#endif
using UnityEngine;

namespace PelvaNix.InputSystem.Scripts
{
    public class NintendoSwitchVibrationhandler : MonoBehaviour
    {
        public static NintendoSwitchVibrationhandler Instance;

        public BoolReference m_isPause;

        public NintendoSwitchVibrationData m_nullVibration;

        private bool m_isLooping1 = false;
        private bool m_isLooping2 = false;
        private float m_player1Timer;
        private float m_player2Timer;
        private bool m_isVibrating = false;
        private Player m_currentPlayerVibrating = null;
        private byte[] m_file;

        private void Start()
        {
            Instance = this;
        }

        public void SetVibration(VibrationType vibrationName, PlayerVibration playervibration)
        {
        }

        private void PlayVibrationFile(string path, PlayerVibration playerVibration)
        {
            if (playerVibration == PlayerVibration.BothPlayers)
            {
                for (int i = 0; i < ReInput.players.playerCount; i++)
                {
                    for (int j = 0; j < ReInput.players.GetPlayer(i).controllers.joystickCount; j++)
                    {
                    }
                }
            }
            else
            {
                int playerInt = 1;
                if (playerVibration == PlayerVibration.Player1)
                {
                    playerInt = 0;
                }
                else if (playerVibration == PlayerVibration.Player2)
                {
                    playerInt = 1;
                }
                for (int j = 0; j < ReInput.players.GetPlayer(playerInt).controllers.joystickCount; j++)
                {
                    Joystick ejemp = ReInput.players.GetPlayer(playerInt).controllers.Joysticks[j];
                }
            }
        }

        public void StopLoopVibration(PlayerVibration playerVibration)
        {
            if (playerVibration == PlayerVibration.Player1 || playerVibration == PlayerVibration.BothPlayers)
            {
                m_isLooping1 = false;
            }

            if (playerVibration == PlayerVibration.Player2 || playerVibration == PlayerVibration.BothPlayers)
            {
                m_isLooping2 = false;
            }
        }
    }
}
