using System;
using PelvaNix.Scripts;
using UnityEngine;
#if UNITY_SWITCH
using VibrationDanangConstRevived.NintendoSwitch;
#endif 
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using Rewired;
using PelvaNix.InputSystem;
using PelvaNix.InputSystem.Scripts;

namespace PelvaNix.VibrationManager
{
    public class VibrationManager : Singleton<VibrationManager>
    {
        public void SetVibration(VibrationType type, PlayerVibration player)
        {

            switch (PlatformManager.Instance.CURRENT_PLATFORM)
            {
                case Platform.Editor:

                    break;
                case Platform.PC:

                    break;
                case Platform.PlayStation4:

                    break;
                case Platform.XBoxOne:

                    break;
                case Platform.NintendoSwitch:
                    NintendoSwitchVibrationhandler.Instance.SetVibration(type, player);
                    break;
                case Platform.Android:

                    break;
                case Platform.IOs:

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }



        public void StopLoopVibration(PlayerVibration player)
        {
            switch (PlatformManager.Instance.CURRENT_PLATFORM)
            {
                case Platform.Editor:

                    break;
                case Platform.PC:

                    break;
                case Platform.PlayStation4:

                    break;
                case Platform.XBoxOne:

                    break;
                case Platform.NintendoSwitch:
                    NintendoSwitchVibrationhandler.Instance.StopLoopVibration(player);
                    break;
                case Platform.Android:

                    break;
                case Platform.IOs:

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
