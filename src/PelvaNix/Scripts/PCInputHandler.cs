/*
 * Assigns joysticks to players on PC. At start, and on every controller connect, pre-disconnect
 * and disconnect, joystick i goes to player i, and m_player2 is marked as playing only when more
 * than one joystick exists. Each time the application regains focus, the cursor is shown or hidden
 * from m_hasToHideCursor.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace PelvaNix.Scripts {
	public class PCInputHandler : MonoBehaviour {

		public static PCInputHandler Instance;

		public bool m_hasToHideCursor;

		private Player m_player1;
		private Player m_player2;

		/// <summary>
		/// Subscribing in Awake and unsubscribing in OnDestroy keeps the handlers active for the
		/// object's whole life, including while it is disabled.
		/// </summary>
		private void Awake() {
			// Add event listeners for connecting and disconnecting controllers
			ReInput.ControllerConnectedEvent += OnControllerConnected;
			ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
			ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
		}

		// Use this for initialization
		void Start () {
			Instance = this;
			m_player1 = ReInput.players.GetPlayer(0);
			m_player2 = ReInput.players.GetPlayer(1);
			UpdateJoysticksAssigments();
		}

		void UpdateJoysticksAssigments() {
			for (int i = 0; i < ReInput.controllers.Joysticks.Count; i++) {
				// The true argument removes the joystick from any other player first, so each
				// joystick ends up with a single player. Example: with two joysticks, the first
				// goes to player 0 and the second to player 1.
				ReInput.players.GetPlayer(i).controllers.AddController(ReInput.controllers.Joysticks[i], true);
			}

			// Example: one joystick sets m_player2 (player index 1) to not playing, and two
			// joysticks set it to playing.
			m_player2.isPlaying = ReInput.controllers.Joysticks.Count > 1;
		}

		private void OnControllerConnected(ControllerStatusChangedEventArgs args) {
			Debug.Log("SOY REWIRDE--A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
			UpdateJoysticksAssigments();
		}

		private void OnControllerDisconnected(ControllerStatusChangedEventArgs args) {
			Debug.Log("SOY REWIRDE--A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
			UpdateJoysticksAssigments();
		}

		private void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args) {
			Debug.Log("SOY REWIRDE--A controller is being disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
			UpdateJoysticksAssigments();
		}

		void OnDestroy() {
			ReInput.ControllerConnectedEvent -= OnControllerConnected;
			ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
			ReInput.ControllerPreDisconnectEvent -= OnControllerPreDisconnect;
		}

		private void OnApplicationFocus(bool hasFocus) {
			if (hasFocus) {
				// Visibility is set again on each focus gain, so the setting returns after the
				// user switches away and back.
				Cursor.visible = !m_hasToHideCursor;
			}
		}
	}
}
