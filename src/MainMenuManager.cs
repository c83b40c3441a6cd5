/*
 * Prepares the main menu when the screen controller initializes. It shows the cursor and fades in
 * from black. It decides whether two-player mode stays on, writes that to the shared game stats
 * and, in arcade-by-level mode, jumps straight to level selection. The menu theme starts one frame
 * later through a coroutine. Rewired controller events then keep the state current: a connection
 * rebuilds the listened players and enables their category 1 maps, and a disconnection clears
 * multiplayer mode unless the second player is still playing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.UI;
using PelvaNix.Scripts;
using UnityEngine;
using Sirenix.OdinInspector;

public class MainMenuManager : UIMainController
{
	#region Fields
	public FadeTrigger m_fade;
	public GlobalGameStats m_globalGameStats;
	public AudioData m_mainMenuTheme;
	public GameObject m_zpiwInputManager;
	public MainDialog m_mainDialog;


	[EnumToggleButtons]
	public UINavigationScreen.PlayersList m_playersListened;

	/*
	 * Sets the playerId, so the inputs will be listened from this class
	 */
	[HideInInspector]
	public List<Rewired.Player> m_playersInput;

	[HideInInspector]
	public bool m_2PModeEnabled = false;

	#endregion

	#region Methods
	protected override void Initialize()
	{
		// The cursor is shown and the PC input handler is told not to hide it; OnDisable undoes
		// both.
		Cursor.visible = true;
		if (PCInputHandler.Instance != null) { PCInputHandler.Instance.m_hasToHideCursor = false; }
		Rewired.ReInput.ControllerConnectedEvent += OnControllerConnected;

		base.Initialize();
		this.m_fade.Fade(Color.black, Color.clear, 0.6f);

		Debug.Log("<color=77FFCF>EMPIEZA CON " + Rewired.ReInput.players.playerCount + " jugadores</color>", this);

		// Two-player mode survives only if more than one Rewired player exists, multiplayer was
		// already on and the player at index 1 is playing; every other path sets it off.
		if (Rewired.ReInput.players.playerCount > 1)
		{

			if (this.m_globalGameStats.m_inMultiplayerMode.Value && Rewired.ReInput.players.GetPlayer(1).isPlaying)
			{
				Debug.Log("<color=77FFCF>COOP -> Ya estaba en modo multijugador, asi que al estar jugando ambos lo mantiene</color>", this);
				this.m_2PModeEnabled = true;
			}
			else
			{
				Debug.Log("<color=77FFCF>Multijugador: " + this.m_globalGameStats.m_inMultiplayerMode.Value +
					", estado jugador 2: " + Rewired.ReInput.players.GetPlayer(1).isPlaying + "</color>", this);
				this.m_globalGameStats.m_inMultiplayerMode.Value = false;
				this.m_2PModeEnabled = false;
			}

		}
		else
		{
			Debug.Log("<color=77FFCF>COOP -> Con " + Rewired.ReInput.players.playerCount + " mandos, directamente pone el modo doble a falso</color>", this);
			this.m_globalGameStats.m_inMultiplayerMode.Value = false;
			this.m_2PModeEnabled = false;

		}

		this.m_globalGameStats.m_inMultiplayerMode.Value = this.m_2PModeEnabled;

		// Arcade-by-level skips the main menu choice: the level screen opens at once and
		// SelectCharacter1Dialog is pushed into the dialog history behind it.
		if (this.m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.ArcadeByLevel)
		{
			m_mainDialog.SetMainMenuView(true);
			this.ShowScreen("SelectLevelDialog", null);
			this.m_dialogLayerController.AddToHistorial("SelectCharacter1Dialog");
			Debug.Log("TIENE QUE MOSTRAR SELECT LEVEL DIALOG");
		}


		this.StartCoroutine(this.PlayMainTheme());

		// si ha habido algo inusual, mirar si está jugando el otro y si no lo está poner el modo multijugador a false;
		Rewired.ReInput.ControllerDisconnectedEvent += (Rewired.ControllerStatusChangedEventArgs args) =>
		{
			if (Rewired.ReInput.players.playerCount > 1 && Rewired.ReInput.players.GetPlayer(1).isPlaying)
			{
				Debug.Log("<color=77FFCF>COOP -> Mando desconectado, pero el jugador 2 sigue jugando</color>", this);
			}
			else
			{
				Debug.Log("<color=77FFCF>COOP -> Mando desconectado, " + Rewired.ReInput.players.playerCount + " jugadores, fuerza a desactivar coop</color>", this);

				this.m_globalGameStats.m_inMultiplayerMode.Value = false;
			}


		};
	}

	/// <summary>
	/// Waits for the end of the current frame, then starts the theme once; the coroutine ends right
	/// after.
	/// </summary>
	private IEnumerator PlayMainTheme()
	{
		yield return new WaitForEndOfFrame();
		AudioManager.Instance.Play(this, this.m_mainMenuTheme);
		yield break;
	}

	/// <summary>
	/// The listened players list is rebuilt on every connection before map category 1 is enabled
	/// for each of them; players whose controllers are null are skipped.
	/// </summary>
	protected void OnControllerConnected(Rewired.ControllerStatusChangedEventArgs args)
	{
		this.SetPlayersToListenTo();
		for (int i = 0; i < m_playersInput.Count; i++)
		{
			if (m_playersInput[i].controllers != null)
			{
				m_playersInput[i].controllers.maps.SetMapsEnabled(true, 1);
			}
		}
	}
	/// <summary>
	/// P1 maps to Rewired player 0 and P2 to player 1; with both flags the list holds two entries
	/// in that order, with neither it is empty.
	/// </summary>
	private void SetPlayersToListenTo()
	{
		m_playersInput = new List<Rewired.Player>();
		if ((m_playersListened & UINavigationScreen.PlayersList.P1) == UINavigationScreen.PlayersList.P1)
		{
			m_playersInput.Add(Rewired.ReInput.players.GetPlayer(0));
		}

		if ((m_playersListened & UINavigationScreen.PlayersList.P2) == UINavigationScreen.PlayersList.P2)
		{
			m_playersInput.Add(Rewired.ReInput.players.GetPlayer(1));
		}
	}

	private void OnDisable()
	{
		Cursor.visible = false;
		if(PCInputHandler.Instance != null) { PCInputHandler.Instance.m_hasToHideCursor = true; }
	}
	#endregion
}
