/*
 * A public method forwards the configured vibration type and player selection to
 * NintendoSwitchVibrationhandler.Instance.SetVibration.
 */
using UnityEngine;
using PelvaNix.InputSystem.Scripts;
using static Velberen.ZPIW.Data.Enumerators;

public class TriggerVibration__ : MonoBehaviour
{
	public VibrationType m_vibrationType;
	public PlayerVibration m_players;

	public void SendVibration()
	{
		NintendoSwitchVibrationhandler.Instance.SetVibration(m_vibrationType, m_players);
	}
}
