using PelvaNix.Scripts;
using Rewired;
using UnityEngine;
#if UNITY_SWITCH
using nn.hid;
using nn.hidsystem.sixaxis;
#endif
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;

public class NintendoSwitchInputHandler : MonoBehaviour
{
    public static NintendoSwitchInputHandler Instance;

    public GlobalGameStats m_globalGameStats;

    public BoolVariable m_simplifiedControlActive_player1;
    public BoolVariable m_simplifiedControlActive_player2;

    public BoolVariable m_simplifiedControlOption;

    private Player m_player1;
    private Player m_player2;

    private int m_player1CurrentJoysticks = 0;
    private int m_player2CurrentJoysticks = 0;

    private Joystick m_joystickTemp;

    private bool m_appletAlreadyShowedInFrame = false;
}
