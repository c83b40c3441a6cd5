/*
 * Toggles a full game pause when any Rewired player presses Pause. The request is filtered, then a
 * coroutine waits for the end of the frame and either freezes or restores each subsystem in turn.
 * Freezing shows the leave-game screen, pauses audio and dims ambient music, and pauses items,
 * marks, score UI, crosshairs, players, destructibles, four update layers, the camera, particles
 * and enemies; unpausing walks the same list and restores it. Player movement permission and the
 * layer time scales are saved when pausing and written back on resume. m_isPaused, set last in
 * each branch, decides which branch the next toggle takes.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Rewired;

using System.Collections;

using Velberen.Plugins.Utils;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Managers;
using PelvaNix.VibrationManager;
using PelvaNix.Managers;

namespace Velberen.ZPIW.Managers
{
    
	public class PauseManager : MonoBehaviour
	{
		#region PUBLIC VARIABLES
		/// <summary>
		/// Set to the latest instance in Awake, so a second PauseManager would replace the first.
		/// </summary>
		public static PauseManager Instance;

		
		/// <summary>
		/// Read after the end-of-frame wait to choose between pausing and resuming, and written
		/// only at the end of each branch.
		/// </summary>
		public BoolVariable m_isPaused;
		/// <summary>
		/// Set to true in Awake; while it is false, Pause requests are dropped.
		/// </summary>
		public BoolVariable m_pauseAllowed;
		/// <summary>
		/// Checked only for pause requests from player ids above 0.
		/// </summary>
		public BoolVariable m_player2AllowedToPause;
		#endregion


		#region LOCAL VARIABLES
		private Player m_playerInput;

        // Reference to systems
        private EnemySpawner m_enemySpawner;
        private LevelManager m_levelManager;
        private DestructibleElementManager m_destructiblesManager;
        private UIPauseController m_uiPauseController;
        #endregion

		/// <summary>
		/// Movement permission captured at pause time and restored on resume, so a player who could
		/// not move before the pause still cannot move after it.
		/// </summary>
		private bool m_player1CouldMoveBeforePause;
		private bool m_player2CouldMoveBeforePause;

		/// <summary>
		/// Layer time scales from UpdateManager, captured before they are set to 0. Resume writes
		/// these back rather than 1, so an enemy layer slowed to 0.5 comes back at 0.5.
		/// </summary>
		private float m_enemiesLayerTimeScaleBeforePause;
		private float m_projectilesLayerTimeScaleBeforePause;
		private float m_playerLayerTimeScaleBeforePause;
		private float m_managersLayerTimeScaleBeforePause;

		/// <summary>
		/// EnemySpawner and LevelManager are read from this GameObject, while the destructibles
		/// manager and pause UI are searched for anywhere in the scene; the pause coroutine uses
		/// the level manager, destructibles manager and pause UI without null checks.
		/// </summary>
		void Awake ()
		{
			Instance = this;

			// Damos permiso por defecto para llamar a pausa
			this.m_pauseAllowed.Value = true;

			this.m_enemySpawner = this.GetComponent<EnemySpawner>();
			this.m_levelManager = this.GetComponent<LevelManager>();

			this.m_destructiblesManager = FindObjectOfType<DestructibleElementManager>();

			this.m_uiPauseController = FindObjectOfType<UIPauseController>();
		}

		#region CONTROL EVENTOS
		void OnEnable ()
		{
			foreach (Player p in ReInput.players.GetPlayers())
            {
				// Each Rewired player gets the same handler, and the player id in the event data
				// tells them apart.
				p.AddInputEventDelegate(this.Pause, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Pause");
            }
		}

		void OnDisable ()
		{
			foreach (Player p in ReInput.players.GetPlayers())
            {
				p.RemoveInputEventDelegate(this.Pause);
            }
		}
		#endregion
		#region CONTROL PAUSA

		/// <summary>
		/// Filters the request, then defers the toggle to PauseCoroutine; the same handler both
		/// pauses and resumes.
		/// </summary>
		public void Pause (InputActionEventData data)
		{
            Debug.Log("PAUSA ---> El jugador de id " + data.playerId + " llama a la pausa <---");

            // Controlamos que no estemos en una animacion de muerte del player (con el tiempo escalado a 0)
            if (Time.timeScale < 1)
            {
                // Any scale below 1 rejects the press: 0 during a death animation, but also a
                // slowed scale such as 0.5.
                return;
            }


            // Controlamos que no intente pausar el player 2 cuando no esta o cuando pausa antes de tiempo
            if (data.playerId > 0)
            {
                // Player one (id 0) is never filtered here; any other id needs multiplayer mode on
                // and the delayed permission that MultiplayerManager sets one second after a join.
                if (!this.m_levelManager.m_globalGameStats.m_inMultiplayerMode.Value || !this.m_player2AllowedToPause.Value)
                {
                    Debug.Log("El jugador 2 no tiene permiso para sacar la pausa");
                    return;
                }
            }

            

			if (this.m_pauseAllowed.Value)
			{
				// Each accepted press starts its own coroutine, and the toggle happens after the
				// current frame ends.
				this.StartCoroutine(this.PauseCoroutine());
			}
		}
		#endregion



		#region CORROUTINES
		IEnumerator PauseCoroutine ()
		{
			// Waiting for the end of the frame lets the rest of the current frame's updates run
			// before the pause state is read and changed.
			yield return new WaitForEndOfFrame();

            if (!this.m_isPaused.Value)
            {
                Debug.Log("PAUSA ---> Comienza la corrutina para pausar");
                this.m_uiPauseController.ShowScreen("LeaveGameDialog");

                // Pausamos todos los sonidos y música
                AudioManager.Instance.PauseAll();

                float newSongsVolume = PersistentDataManager.Instance.m_persistentData.m_currentAmbientVolumeValue.Value;
                // Ambient songs drop to 10 below the persisted volume, so a stored 0 gives -10;
                // resume sets them back to the stored value. The second argument is 0.25 in both
                // directions.
                AudioManager.Instance.SetAmbientSongsVolume(-10f + newSongsVolume, 0.25f);


                // Pausamos los items
                Item[] items = FindObjectsOfType<Item>();

                // Each group is found afresh by type at both pause and resume, so objects are not
                // tracked between the two calls.
                foreach (Item item in items)
                {
                    item.Pause();
                }

                // Pausamos la pausa de los jefes
                if (UIBossesEnergyController.Instance != null)
                {
                    UIBossesEnergyController.Instance.PausePanels();
                }

                // Pausamos la marca de warning enemigo
                EnemyWarningMark[] warningMarks = FindObjectsOfType<EnemyWarningMark>();

                foreach (EnemyWarningMark mark in warningMarks)
                {
                    mark.Pause();
                }


                // Pausamos el PlayerCaughtMark
                PlayerCaughtMark[] playerCaughtMarks = FindObjectsOfType<PlayerCaughtMark>();

                foreach (PlayerCaughtMark mark in playerCaughtMarks)
                {
                    mark.Pause();
                }

                // Pausamos el PlayerScoreRankMark
                ScorePopupManager.Instance.Pause();

                // Pausamos el PlayerScoreUI
                PlayerScoreUI[] playerScoreUIs = FindObjectsOfType<PlayerScoreUI>();

                foreach (PlayerScoreUI playerScoreUI in playerScoreUIs)
                {
                    playerScoreUI.Pause();
                }

                // Pausamos el PlayerScoreMultiplierUI
                PlayerScoreMultiplierUI[] playerScoreMultiplierUIs = FindObjectsOfType<PlayerScoreMultiplierUI>();

                foreach (PlayerScoreMultiplierUI playerScoreMultiplierUI in playerScoreMultiplierUIs)
                {
                    playerScoreMultiplierUI.Pause();
                }




                // Pausamos las animaciones del CleanUp si es que lo hay                
                CleanUpUI cleanUpUI = FindObjectOfType<CleanUpUI>();

                if (cleanUpUI != null)
                {
                    cleanUpUI.Pause();
                }




                // Pausamos los crosshairs
                CrosshairBehaviour[] crosshairsBehaviour = FindObjectsOfType<CrosshairBehaviour>();

                foreach (CrosshairBehaviour crosshairBehaviour in crosshairsBehaviour)
                {
                    crosshairBehaviour.PauseTweens();
                }



                // Pausamos las animaciones del player
                this.m_levelManager.m_player1.GetComponent<PlayerShooting> ().StopShootingVibrationEffects();

                this.m_levelManager.m_player1.GetComponent<PlayerHealthManager> ().PauseDamageEffects();
                // Player one's Animator is frozen by setting its speed to 0; resume sets it to 1.
                this.m_levelManager.m_player1.GetComponent<Animator> ().speed = 0;

                // Captured before being forced to false; otherwise resume would always restore
                // false.
                this.m_player1CouldMoveBeforePause = this.m_levelManager.m_player1.GetComponent<PlayerMovement>().m_playerCanMove.Value;
                this.m_levelManager.m_player1.GetComponent<PlayerMovement> ().m_playerCanMove.Value = false;

                // Player two is handled only when LevelManager holds one; otherwise its saved
                // movement flag keeps its previous value.
                if (this.m_levelManager.m_player2 != null)
                {
                    this.m_levelManager.m_player2.GetComponent<PlayerShooting> ().StopShootingVibrationEffects();

                    this.m_levelManager.m_player2.GetComponent<PlayerHealthManager> ().PauseDamageEffects();
                    this.m_levelManager.m_player2.GetComponent<Animator> ().speed = 0;

                    this.m_player2CouldMoveBeforePause = this.m_levelManager.m_player2.GetComponent<PlayerMovement>().m_playerCanMove.Value;
                    this.m_levelManager.m_player2.GetComponent<PlayerMovement> ().m_playerCanMove.Value = false;
                }


                // Walks the destructibles manager's current list of elements being destroyed;
                // resume walks the list as it is at that later time.
                for (int i = 0; i < this.m_destructiblesManager.m_elementsBeingDestroyed.Count; i++)
                {
                    this.m_destructiblesManager.m_elementsBeingDestroyed[i].Pause ();
                }



                // Añadimos time scale a 0 para la layer de los enemigos y de los proyectiles
                this.m_enemiesLayerTimeScaleBeforePause = UpdateManager.Instance.GetLayerTimeScale ("Enem");
                this.m_projectilesLayerTimeScaleBeforePause = UpdateManager.Instance.GetLayerTimeScale ("Proj");
                this.m_playerLayerTimeScaleBeforePause = UpdateManager.Instance.GetLayerTimeScale ("Player");
                this.m_managersLayerTimeScaleBeforePause = UpdateManager.Instance.GetLayerTimeScale ("Manag");

                // Zeroing these four layers stops whatever runs through UpdateManager on them; the
                // same four names are used for reading, zeroing and restoring.
                UpdateManager.Instance.SetLayerTimeScale ("Enem", 0);
                UpdateManager.Instance.SetLayerTimeScale ("Proj", 0);
                UpdateManager.Instance.SetLayerTimeScale ("Player", 0);
                UpdateManager.Instance.SetLayerTimeScale ("Manag", 0);


                // Añadimos time scale a 0 para la camara movil
                CameraOrientation movingCamera = FindObjectOfType<CameraOrientation>();
                // The moving camera is paused through its own method rather than through a layer
                // time scale.
                movingCamera.Pause ();



                // Pausamos los sistemas de particulas
                SceneParticleSystemManager.Instance.PauseAll ();


                // Paramos la ejecución de los enemigos			
                List<Enemy> enemies = GameObject.FindObjectsOfType<Enemy> ().ToList();
                // Enemies are stopped by disabling their Animator and pausing their tweens; the
                // null check skips entries that no longer exist.
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i] != null)
                    {
                        enemies[i].m_animator.enabled = false;
                        enemies[i].PauseTweens ();
                    }
                }



				// Marcamos en el estado del timescale que estamos pausados
                this.m_isPaused.Value = true;
            }
            else
            {
                Debug.Log("PAUSA ---> Comienza la corrutina para despausar");

                // Des: pausamos todos los sonidos y música
                AudioManager.Instance.UnpauseAll();

                float newSongsVolume = PersistentDataManager.Instance.m_persistentData.m_currentAmbientVolumeValue.Value;
                AudioManager.Instance.SetAmbientSongsVolume(newSongsVolume, 0.25f);


                // Despausamos los items
                Item[] items = FindObjectsOfType<Item>();

                foreach (Item item in items)
                {
                    item.Resume();
                }



                // Despausamos la pausa de los jefes
                if (UIBossesEnergyController.Instance != null)
                {
                    UIBossesEnergyController.Instance.UnpausePanels();
                }



                // Despausamos la marca de warning enemigo
                EnemyWarningMark[] warningMarks = FindObjectsOfType<EnemyWarningMark>();

                foreach (EnemyWarningMark mark in warningMarks)
                {
                    mark.Resume();
                }



                // Dereausamos el PlayerCaughtMark
                PlayerCaughtMark[] playerCaughtMarks = FindObjectsOfType<PlayerCaughtMark>();

                foreach (PlayerCaughtMark mark in playerCaughtMarks)
                {
                    mark.Resume();
                }


                // Despausamos el PlayerScoreRankMark
                ScorePopupManager.Instance.Resume();


                // Despausamos el PlayerScoreUI
                PlayerScoreUI[] playerScoreUIs = FindObjectsOfType<PlayerScoreUI>();

                foreach (PlayerScoreUI playerScoreUI in playerScoreUIs)
                {
                    playerScoreUI.Resume();
                }

                // Despausamos el PlayerScoreMultiplierUI
                PlayerScoreMultiplierUI[] playerScoreMultiplierUIs = FindObjectsOfType<PlayerScoreMultiplierUI>();

                foreach (PlayerScoreMultiplierUI playerScoreMultiplierUI in playerScoreMultiplierUIs)
                {
                    playerScoreMultiplierUI.Resume();
                }


                // Despausamos las animaciones del CleanUp si es que lo hay                
                CleanUpUI cleanUpUI = FindObjectOfType<CleanUpUI>();

                if (cleanUpUI != null)
                {
                    cleanUpUI.Resume();
                }


                // Despausamos los crosshairs
                CrosshairBehaviour[] crosshairsBehaviour = FindObjectsOfType<CrosshairBehaviour>();

                foreach (CrosshairBehaviour crosshairBehaviour in crosshairsBehaviour)
                {
                    crosshairBehaviour.ResumeTweens();
                }


                // Despausamos las animaciones del player
                this.m_levelManager.m_player1.GetComponent<PlayerHealthManager> ().ResumeDamageEffects();
                // Animator speed returns to a fixed 1, not to a saved value.
                this.m_levelManager.m_player1.GetComponent<Animator> ().speed = 1;
                this.m_levelManager.m_player1.GetComponent<PlayerMovement> ().ResetMovementDirection();
                this.m_levelManager.m_player1.GetComponent<PlayerMovement> ().m_playerCanMove.Value = this.m_player1CouldMoveBeforePause;

                // A player still flagged as shooting is made to stop on resume, so shooting has to
                // be started again after unpausing.
                if (this.m_levelManager.m_player1.GetComponent<PlayerShooting> ().m_playerIsShooting.Value)
                {
                    this.m_levelManager.m_player1.GetComponent<PlayerShooting> ().StopShooting();
                }

                // Uses the saved movement flag for player two, which is current only if player two
                // existed when the pause was taken.
                if (this.m_levelManager.m_player2 != null)
                {
                    this.m_levelManager.m_player2.GetComponent<PlayerHealthManager> ().ResumeDamageEffects();
                    this.m_levelManager.m_player2.GetComponent<Animator> ().speed = 1;
                    this.m_levelManager.m_player2.GetComponent<PlayerMovement> ().ResetMovementDirection();
                    this.m_levelManager.m_player2.GetComponent<PlayerMovement> ().m_playerCanMove.Value = this.m_player2CouldMoveBeforePause;

                    if (this.m_levelManager.m_player2.GetComponent<PlayerShooting> ().m_playerIsShooting.Value)
                    {
                        this.m_levelManager.m_player2.GetComponent<PlayerShooting> ().StopShooting();
                    }
                }


                for (int i = 0; i < this.m_destructiblesManager.m_elementsBeingDestroyed.Count; i++)
                {
                    this.m_destructiblesManager.m_elementsBeingDestroyed[i].Resume ();
                }


                // Movemos la layer de los enemigos y la de los proyectiles
                UpdateManager.Instance.SetLayerTimeScale ("Enem", this.m_enemiesLayerTimeScaleBeforePause);
                // Restores the scales captured in the pause branch.
                UpdateManager.Instance.SetLayerTimeScale ("Proj", this.m_projectilesLayerTimeScaleBeforePause);
                UpdateManager.Instance.SetLayerTimeScale ("Player", this.m_playerLayerTimeScaleBeforePause);
                UpdateManager.Instance.SetLayerTimeScale ("Manag", this.m_managersLayerTimeScaleBeforePause);


                // Movemos la camara de muevo
                CameraOrientation movingCamera = FindObjectOfType<CameraOrientation>();
                movingCamera.Resume ();



                // Reanudamos la ejecución los sistemas de particulas
                SceneParticleSystemManager.Instance.ResumeAll ();


                // Reanudamos la ejecución de los enemigos			
                List<Enemy> enemies = GameObject.FindObjectsOfType<Enemy> ().ToList();
                // Re-enables the Animators and tweens of the enemies found now, mirroring the
                // pause loop.
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i] != null)
                    {
                        enemies[i].m_animator.enabled = true;
                        enemies[i].ResumeTweens ();
                    }
                }



                // Marcamos en el estado del timescale que no estamos pausados
                this.m_isPaused.Value = false;
            }
		}
		#endregion
	}
}
