/*
 * Lets a second controller join a running level. The Pause action on Rewired player 1 first opens
 * a character selection, MovementLeft and MovementRight then cycle through the available
 * characters, and a second Pause confirms and spawns player two through LevelManager. Each step is
 * ignored while the game is paused, during a cinematic, after player one's death or once the level
 * has ended. Joining is gated by m_multiplayerAllowed, which CheckMultiplayerPermission and
 * SetMultiplayerPermissionByInputChange set outside Arcade mode and which a successful join
 * clears. State reaches the rest of the game through shared BoolVariable and SpriteVariable assets
 * and raised GameEvents.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Rewired;

using System;

using PelvaNix;
using Velberen.Plugins.Utils;
using PelvaNix.VibrationManager;
using PelvaNix.Scripts;
using Velberen.ZPIW.Utils;
using Velberen.ZPIW.Entities;
using static Velberen.ZPIW.Data.Enumerators;
using Velberen.ZPIW.Data.Data;

namespace Velberen.ZPIW.Managers
{
    #region REQUIRED COMPONENTS
    // Unity adds a LevelManager to the same GameObject if none is there when this component is
    // added.
    [RequireComponent (typeof (LevelManager))]
    #endregion


	public class MultiplayerManager : MonoBehaviour
	{
        #region LOCAL VARIABLES
        private char[] charactersToTrim = { '1', '2' };
        #endregion


        #region PUBLIC VARIABLES
        public PlayableCharactersContainer m_playableCharacters;

        /// <summary>
        /// Set to the highlighted character's icon each time the selection changes.
        /// </summary>
        public SpriteVariable m_player2Portrait;

        /// <summary>
        /// True once a second player has joined; while it is true, both permission methods do
        /// nothing.
        /// </summary>
        public BoolVariable m_multiplayerEnabled;
        /// <summary>
        /// Whether a join may start now; it is cleared on join, so the Pause action cannot open a
        /// new selection afterwards.
        /// </summary>
        public BoolVariable m_multiplayerAllowed;
        public BoolVariable m_player2AllowedToPause;
        public BoolVariable m_gameIsPaused;

        public GameEvent m_allowMultiplayer;
        public GameEvent m_disallowMultiplayer;
        public GameEvent m_enableMultiplayer;
        public GameEvent m_disableMultiplayer;
        public GameEvent m_multiplayerSelectionEnabled;
        public GameEvent m_multiplayerSelectionUpdated;

        [HideInInspector]
        public LevelManager m_levelManager;

        [HideInInspector]
        public BoolVariable m_player1IsDead;
        #endregion


        #region LOCAL VARIABLES
        /// <summary>
        /// Rewired player with id 1, the second player; player 0 is the first, which matches
        /// PauseManager treating ids above 0 as player two.
        /// </summary>
        private Player m_playerInput;

        private Coroutine m_selectionCountdown;

        /// <summary>
        /// Read from the EventManager on this GameObject in Awake, so that component must be
        /// present.
        /// </summary>
        private BoolVariable m_inCinematiMode;

        private GameObject m_selectedCharacter;

        /// <summary>
        /// Index into m_playableCharacters.m_playableCharacters; it is kept between selections and
        /// after a join, so reopening the selection resumes from the last browsed character.
        /// </summary>
        private int m_selectedIndex;


        /// <summary>
        /// Switches the Pause action between opening the selection and confirming it.
        /// </summary>
        private bool m_characterSelectionActive;


        private const float SelectionMaxTime = 10;
        #endregion

        void Awake ()
        {
            this.m_playerInput = ReInput.players.GetPlayer(1);
            this.m_inCinematiMode = this.GetComponent<EventManager>().m_inCinematicMode;

            this.m_characterSelectionActive = false;
            this.m_selectedIndex = 0;
        }

        #region CONTROLOF EVENTOS
        void OnEnable ()
        {
			// All three handlers are registered on Rewired player 1 only, for the frame a button
			// goes down; OnDisable removes them so a disabled manager stops reacting.
			this.m_playerInput.AddInputEventDelegate (OnConfirmMultiplayerSelection, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Pause");
            this.m_playerInput.AddInputEventDelegate (OnSelectLeft, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "MovementLeft");
            this.m_playerInput.AddInputEventDelegate (OnSelectRight, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "MovementRight");
        }

        void OnDisable ()
        {
            this.m_playerInput.RemoveInputEventDelegate(OnConfirmMultiplayerSelection);
            this.m_playerInput.RemoveInputEventDelegate(OnSelectLeft);
            this.m_playerInput.RemoveInputEventDelegate(OnSelectRight);
        }
        #endregion
		/// <summary>
		/// Two-step join. With the selection closed and joining allowed, a press opens it; with the
		/// selection open, a press confirms the highlighted character. Example: press Pause, the
		/// selection opens on index 0; press Pause again, SetMultiplayerActive runs.
		/// </summary>
		public void OnConfirmMultiplayerSelection (InputActionEventData data)
        {
            if ( !this.m_gameIsPaused.Value && !this.m_inCinematiMode.Value && !this.m_player1IsDead.Value && !this.m_levelManager.m_levelEnded.Value )
            {
                if (this.m_characterSelectionActive)
                {
                    VibrationManager.Instance.SetVibration(VibrationType.BotonEspecial, PlayerVibration.Player2);

                    Debug.Log("Seleccion activa");
                    this.SetMultiplayerActive ();
                }
                else
                {
                    if (this.m_multiplayerAllowed.Value && !this.m_inCinematiMode.Value)
                    {
                        this.EnableMultiplayerCharacterSelection ();
                    }
                }
            }
        }

		public void OnSelectRight (InputActionEventData data)
        {
			if ( this.m_characterSelectionActive && !this.m_gameIsPaused.Value && !this.m_inCinematiMode.Value && !this.m_player1IsDead.Value && !this.m_levelManager.m_levelEnded.Value )
            {
                // Steps forward and wraps: with 4 characters and index 3, the next index is 0.
                this.m_selectedIndex += 1;

                if (this.m_selectedIndex >= this.m_playableCharacters.m_playableCharacters.Count)
                {
                    this.m_selectedIndex = 0;
                }

                // Skips unavailable characters, wrapping again, until CheckIfCharacterAvailable
                // accepts an index, so at least one available entry is needed for this to end.
                // Example: 4 characters with index 1 unavailable, starting at 0, gives 1
                // (rejected) and then 2 (chosen).
                while ( !this.m_playableCharacters.CheckIfCharacterAvailable(this.m_selectedIndex) )
                {
                    this.m_selectedIndex += 1;

                    if (this.m_selectedIndex >= this.m_playableCharacters.m_playableCharacters.Count)
                    {
                        this.m_selectedIndex = 0;
                    }
                }

                this.ChangeSelectedCharacter ();
            }
        }

		public void OnSelectLeft (InputActionEventData data)
        {
			if ( this.m_characterSelectionActive && !this.m_gameIsPaused.Value && !this.m_inCinematiMode.Value && !this.m_player1IsDead.Value && !this.m_levelManager.m_levelEnded.Value )
            {
                // Mirror of OnSelectRight: from index 0 with 4 characters it wraps to 3, then
                // keeps stepping down past unavailable entries.
                this.m_selectedIndex -= 1;

                if (this.m_selectedIndex < 0)
                {
                    this.m_selectedIndex = this.m_playableCharacters.m_playableCharacters.Count - 1;
                }

                while ( !this.m_playableCharacters.CheckIfCharacterAvailable(this.m_selectedIndex) )
                {
                    this.m_selectedIndex -= 1;

                    if (this.m_selectedIndex < 0)
                    {
                        this.m_selectedIndex = this.m_playableCharacters.m_playableCharacters.Count - 1;
                    }
                }

                this.ChangeSelectedCharacter ();
            }
        }

        /// <summary>
        /// Confirms the join. It closes the selection, announces multiplayer, spawns player two,
        /// blocks further joins and marks multiplayer on, then starts the pause delay.
        /// </summary>
        public void SetMultiplayerActive ()
        {
            this.m_characterSelectionActive = false;

            this.m_enableMultiplayer.Raise (0, 0f, null, null);

            this.m_levelManager.AddPlayer2 ();

            this.m_multiplayerAllowed.Value = false;
            this.m_multiplayerEnabled.Value = true;

            // Player two may pause only one second after joining. PauseManager rejects Pause from
            // player ids above 0 until its m_player2AllowedToPause is true, so when both fields
            // refer to the same asset, the press that confirmed the join cannot also pause.
            this.StartCoroutine (this.AllowPlayer2ToPause());
        }

        /// <summary>
        /// Clears the enabled flag and announces it; m_multiplayerAllowed is left unchanged, so
        /// permission has to be set again by one of the permission methods.
        /// </summary>
        public void SetMultiplayerInactive ()
        {
            this.m_multiplayerEnabled.Value = false;

            this.m_disableMultiplayer.Raise (0, 0f, null, null);
        }

        /// <summary>
        /// Acts only before anyone has joined and outside Arcade mode. Joining is allowed when
        /// Rewired reports more than one player, and the matching event is raised on every call
        /// even if the value did not change.
        /// </summary>
        public void CheckMultiplayerPermission ()
        {
            if (!this.m_multiplayerEnabled.Value && this.m_levelManager.m_globalGameStats.m_currentGameMode != Data.GlobalGameStats.GameMode.Arcade)
            {
                this.m_multiplayerAllowed.Value = (ReInput.players.playerCount > 1);

                if (this.m_multiplayerAllowed.Value)
                {
                    this.m_allowMultiplayer.Raise (0, 0f, null, null);
                }
                else
                {
                    this.m_disallowMultiplayer.Raise (0, 0f, null, null);
                }
            }
        }

        /// <summary>
        /// Same gate as CheckMultiplayerPermission, but the new value comes from the caller and an
        /// event is raised only when it differs from the stored one; for example, stored true and
        /// state true do nothing.
        /// </summary>
        public void SetMultiplayerPermissionByInputChange (bool state)
        {
            if (!this.m_multiplayerEnabled.Value && this.m_levelManager.m_globalGameStats.m_currentGameMode != Data.GlobalGameStats.GameMode.Arcade)
            {
                if (state != this.m_multiplayerAllowed.Value)
                {
                    this.m_multiplayerAllowed.Value = state;

                    if (this.m_multiplayerAllowed.Value)
                    {
                        this.m_allowMultiplayer.Raise (0, 0f, null, null);
                    }
                    else
                    {
                        this.m_disallowMultiplayer.Raise (0, 0f, null, null);
                    }
                }
            }
        }

        public void AbortMultiplayerCharacterSelection ()
        {
        }

        /// <summary>
        /// Shows the character at the current index without checking its availability, then
        /// announces that the selection is open.
        /// </summary>
        private void EnableMultiplayerCharacterSelection ()
        {
            this.m_characterSelectionActive = true;

            this.ChangeSelectedCharacter();

            this.m_multiplayerSelectionEnabled.Raise (0, 0f, null, null);
        }

        private void ChangeSelectedCharacter ()
        {
            // Looks up the character for the current index, also passing player one's GameObject
            // name; the result becomes player two's character in the global stats.
            this.m_selectedCharacter = this.m_playableCharacters.GetPlayableCharacterWithName(this.m_selectedIndex, this.m_levelManager.m_player1.name);

            this.m_levelManager.m_globalGameStats.m_player2Character = this.m_selectedCharacter;
                        
            // The chosen character must carry a PlayerStateManager, whose stats supply the
            // portrait icon.
            this.m_player2Portrait.Value = this.m_selectedCharacter.GetComponent<PlayerStateManager> ().m_playableCharacterStats.m_playerIcon;

            this.m_multiplayerSelectionUpdated.Raise(0, 0f, null, null);

            // Sacamos vibración
            VibrationManager.Instance.SetVibration(VibrationType.BotonEspecial, PlayerVibration.Player2);
        }

        #region ENUMERATORS
        /// <summary>
        /// Runs as a coroutine on this MonoBehaviour, so deactivating its GameObject or destroying
        /// it before the second passes stops the flag from being set.
        /// </summary>
        IEnumerator AllowPlayer2ToPause ()
        {
            yield return new WaitForSeconds (1);

            this.m_player2AllowedToPause.Value = true;
        }
        #endregion
    }
}
