// The level scenes: the first level (GameAssets.LevelSceneName), the other ordinary levels
// ("Level2", "Level4", ... "Level11") and the control-test level ("PruebaControl", the name
// SceneLoader.m_testControlsLevelName has by default). Each holds the
// update manager, the camera rig, the HUD canvas with the crosshairs, the results and the pause
// dialog, the destructibles and one object with the level's managers, which spawns the player.
using System;
using PelvaNix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Utils;
using PelvaNix.Managers;
using static Example.Scenes;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the first level, the control test and every id in GameAssets.OrdinaryLevelIds
        /// as "Level" plus that id. Each scene name builds LevelScene.Build from its own
        /// LevelSetup.
        /// </summary>
        static partial void RegisterLevel()
        {
            SceneManager.StandInRegister(GameAssets.LevelSceneName, () => LevelScene.Build(GameAssets.Level1));
            SceneManager.StandInRegister(LevelScene.TestControlsName, () => LevelScene.Build(GameAssets.TestControls));
            foreach (int id in GameAssets.OrdinaryLevelIds)
            {
                // n is the id this pass's lambda keeps. For ids 2 and 4, the scenes "Level2" and
                // "Level4" build OrdinaryLevel(2) and OrdinaryLevel(4).
                int n = id;
                SceneManager.StandInRegister("Level" + n, () => LevelScene.Build(GameAssets.OrdinaryLevel(n)));
            }
        }
    }

    /// <summary>Builds a level scene from a LevelSetup.</summary>
    internal static class LevelScene
    {
        /// <summary>
        /// The scene name RegisterLevel uses for the control-test level.
        /// </summary>
        public const string TestControlsName = "PruebaControl";

        /// <summary>
        /// The order is fixed: the update manager and object pool, the camera rig, the HUD canvas,
        /// the destructibles, then the level object. Each group is built under an inactive root and
        /// activated after its fields are set. The level object comes last because its managers
        /// take references to the HUD parts, the result screen and the destructibles, and its
        /// listeners call methods on them.
        /// </summary>
        public static void Build(LevelSetup setup)
        {
            // Only when Scenes.PersistentServices gives an object is the level order set from the
            // active scene.
            if (Scenes.PersistentServices() != null)
            {
                // As the editor starting at this level: the cut-scene bundle read and the level order
                // past this level, as a run from Logos leaves them.
                Scenes.ReadCutSceneBundle();
                string scene = SceneManager.GetActiveScene().name;
                // FindIndex gives -1 for a scene missing from m_levelsInfo, which makes
                // NextLevelToLoad 0. A scene at index 3 makes it 4.
                GameAssets.LevelsOrder.NextLevelToLoad = GameAssets.LevelsOrder.m_levelsInfo.FindIndex(o => o.m_levelName == scene) + 1;
            }
            LevelAssets l = GameAssets.Level;
            PlayerAssets[] players = GameAssets.Players;
            GlobalGameStats stats = GameAssets.GameStats;
            GlobalPersistentData saved = GameAssets.PersistentData;
            // A stats asset that already holds a character keeps it.
            if (stats.m_player1Character == null)
            {
                // The asset keeps the character last picked in the menu; a run that starts at the
                // level has Momotaro.
                stats.m_player1Character = GameAssets.Player1Character;
            }

            // The audio manager object is given the level's shot start and shot end sounds.
            Scenes.AudioManagerObject(l.ShotStart, l.ShotEnd);
            GameObject updates = Inactive("UpdateManager");
            // Each callback layer's mask is 1 shifted by the given layer: "Enem" 11 gives 2048,
            // "Proj" 2 gives 4, "Player" 9 gives 512 and "Manag" 0 gives 1. All four run at time
            // scale 1.
            updates.AddComponent<UpdateManager>().m_callbackLayers = new[] { Layer("Enem", 11), Layer("Proj", 2), Layer("Player", 9), Layer("Manag", 0) };
            updates.SetActive(true);
            GameObject pooling = Inactive("ObjectPoolingManager");
            pooling.AddComponent<ObjectPoolingManager>();
            // GetComponentInChildren(true) also searches inactive children of player 1's
            // character. The machine gun's projectile supplies the two impact effects pooled
            // below.
            CommonProjectile bullet = GameAssets.Player1Character.GetComponentInChildren<MachinegunWeapon>(true).m_stats.m_projectile.GetComponent<CommonProjectile>();
            pooling.AddComponent<ObjectPoolInitializer>().m_objectsToPool = new[]
            {
                new ObjectPoolInitializer.ObjectToPool { m_gameObject = bullet.m_scenarioImpactEffect, m_initialPoolSize = 10, m_maxPoolSize = 50 },
                new ObjectPoolInitializer.ObjectToPool { m_gameObject = bullet.m_enemyImpactEffect, m_initialPoolSize = 10, m_maxPoolSize = 50 },
            };
            // Each effect starts with 10 pooled copies and can grow to at most 50.
            pooling.SetActive(true);

            CameraRig(setup);

            // The HUD canvas: an overlay, one canvas unit per pixel, centred on the screen.
            GameObject canvas = Inactive("Canvas");
            // Screen.width / 2 is integer division, so a 1921-pixel-wide screen centres the canvas
            // at 960.
            canvas.AddComponent<RectTransform>().position = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
            GameObject hud = Child(canvas, "HUD");
            hud.AddComponent<CanvasGroup>();
            // Arrays of two, indexed 0 for player 1 and 1 for player 2, so the listeners at the
            // end can reach each player's score and multiplier UI.
            PlayerScoreUI[] scores = new PlayerScoreUI[2];
            PlayerScoreMultiplierUI[] multipliers = new PlayerScoreMultiplierUI[2];
            for (int i = 0; i < 2; i++)
            {
                Text label = Child(hud, "ScoreP" + (i + 1)).AddComponent<Text>();
                label.text = "0";
                label.gameObject.AddComponent<ScreenEcho>();
                scores[i] = label.gameObject.AddComponent<PlayerScoreUI>();
                // The score label, the ScoreManager, the result screen and the results manager all
                // get the same players[i].Score, so they read one value.
                GameAssets.Set(scores[i], "m_currentScore", players[i].Score);
                GameAssets.Set(scores[i], "m_labelOutline", label.gameObject.AddComponent<Outline>());
                multipliers[i] = Child(hud, "MultiplierP" + (i + 1)).AddComponent<PlayerScoreMultiplierUI>();
                Text multiplierText = Child(multipliers[i].gameObject, "MultiplierTextP" + (i + 1)).AddComponent<Text>();
                multiplierText.gameObject.AddComponent<ScreenEcho>();
                GameAssets.Set(multipliers[i], "m_scoreMultiplierText", multiplierText);
                GameAssets.Set(multipliers[i], "m_currentScoreMultiplier", players[i].Multiplier);
                // Each pass also builds that player's portrait and health panel on the HUD.
                PlayerPanel(hud, players[i]);
            }
            // "TimerText" sits under a "Timer" child, and "CleanUpText" under "CleanUp" below. The
            // timer shows l.CurrentTimer, the value TimerManager counts.
            TimerCounterUI timer = Child(Child(hud, "Timer"), "TimerText").AddComponent<TimerCounterUI>();
            timer.m_currentTimer = l.CurrentTimer;
            CleanUpUI cleanUp = Child(Child(hud, "CleanUp"), "CleanUpText").AddComponent<CleanUpUI>();
            cleanUp.m_currentCleanUpPercentage = l.CleanUpPercentage;
            // The clean-up percentage animates at 1.5 times its size in both axes.
            cleanUp.m_percentageAnimationScale = Vector2.one * 1.5f;
            GameAssets.Set(cleanUp, "m_cleanedUpFlash", Child(cleanUp.gameObject, "Flash").AddComponent<Image>());
            // Player 2's crosshair stays hidden until the level's EnableMultiplayer event, which
            // is wired at the end of Build.
            CrosshairBehaviour[] crosshairs = { Crosshair(canvas, players[0]), Crosshair(canvas, players[1]) };
            crosshairs[1].gameObject.SetActive(false);

            ScorePopupManager popups = Child(canvas, "ScorePopups").AddComponent<ScorePopupManager>();
            // The popups pause on the level's shared IsPaused flag, like most components here.
            popups.m_isPaused = l.IsPaused;
            popups.m_player1ScorePopup = Popup("ScorePopupP1");
            popups.m_player2ScorePopup = Popup("ScorePopupP2");

            // CinematicAlpha fades the HUD's CanvasGroup as its other group. It also gets the
            // time-up fade and the out-of-lives fade through the listeners at the end.
            GameObject cinematic = Child(canvas, "CinematicAlpha");
            CinematicAlpha alpha = cinematic.AddComponent<CinematicAlpha>();
            alpha.m_fadeDuration = LevelMake.Float(0.5f);
            alpha.m_widescreenCanvasGroup = Child(cinematic, "Bars").AddComponent<CanvasGroup>();
            alpha.m_fadescreenImage = Child(cinematic, "Fade").AddComponent<Image>();
            alpha.m_otherCanvasGroup = new[] { hud.GetComponent<CanvasGroup>() };

            GameObject timeUp = Child(canvas, "TimeUp");
            TimeUpUI timeUpUi = timeUp.AddComponent<TimeUpUI>();
            timeUpUi.m_timeUpText = Child(timeUp, "TimeUpText").AddComponent<Text>();
            // An empty array: the time-up screen has no splash images.
            timeUpUi.m_splashSprites = new Image[0];
            timeUp.SetActive(false);

            // Dialogues, Marks, Results and PauseDialog add their parts while the canvas is still
            // inactive, so every part starts together at the next line.
            DialogueBoxManager dialogues = Dialogues(canvas);
            InformativeMarkManager marks = Marks(canvas);
            ResultScreenUI results = Results(canvas);
            PauseDialog(canvas);
            canvas.SetActive(true);

            // The manager's maximum is the level's MaxDestructibleElements, the same value the
            // result screen uses for its percentage.
            GameObject destructibles = Inactive("Destructibles");
            DestructibleElementManager destructibleManager = destructibles.AddComponent<DestructibleElementManager>();
            destructibleManager.m_maxDestructibleElementsInLevel = l.MaxDestructibleElements;
            destructibleManager.m_elementsBeingDestroyed = new System.Collections.Generic.List<DestructibleElement>();
            foreach (System.Collections.Generic.KeyValuePair<string, Vector3> element in setup.Destructibles)
            {
                // TryGetValue leaves item null for a name with no entry in DestructibleItems, and
                // the ?? then falls back to GameAssets.AmmoItem.
                setup.DestructibleItems.TryGetValue(element.Key, out GameObject item);
                Destructible(destructibles, element.Key, element.Value, item ?? GameAssets.AmmoItem);
            }
            // Scenery adds the barrel's two crates to the same destructibles group, so they are
            // counted by this manager too.
            if (setup.Scenery)
            {
                Scenery(destructibles);
            }
            foreach (System.Collections.Generic.KeyValuePair<string, string> deactivator in setup.Deactivators)
            {
                // Each key must name a destructible already made above. transform.Find looks only
                // at direct children of "Destructibles", and Find also finds inactive ones.
                DestructibleActivator activator = destructibles.transform.Find(deactivator.Key).gameObject.AddComponent<DestructibleActivator>();
                // The activator turns off just the one spawner named by the value.
                activator.m_spawnersToDesActivate = new System.Collections.Generic.List<string> { deactivator.Value };
            }
            // Activated before the spawner reads the group at GetComponentsInChildren, which
            // without an argument finds only active components.
            destructibles.SetActive(true);

            // The level object: LevelManager brings the event manager, spawner, timer and particle
            // manager it requires, and the event manager the results and multiplayer managers.
            GameObject level = Inactive("LevelManager");
            LevelManager manager = level.AddComponent<LevelManager>();
            manager.m_globalGameStats = stats;
            manager.m_levelData = setup.Data;
            manager.m_playerDistance = l.PlayerDepth;
            manager.m_nextItemTargetPosition = l.NextItemTarget;
            manager.m_simplifiedControlOption = saved.m_simplifiedControlEnabled;
            manager.m_simplifiedControlActive_player1 = players[0].SimplifiedControlActive;
            manager.m_simplifiedControlActive_player2 = players[1].SimplifiedControlActive;
            manager.m_canCountTime = l.CanCountTime;
            manager.m_levelEnded = l.LevelEnded;
            manager.m_canSpawnEnemies = l.CanSpawnEnemies;
            manager.m_onPlayersDead = l.PlayersDead;
            manager.m_onPlayer1Death = l.Player1Death;
            manager.m_onPlayer2Death = l.Player2Death;
            manager.m_cinematicAlphaCanvas = cinematic;
            manager.m_player2InstantiationParticles = LevelMake.Effect("Player2Appears");
            manager.m_player2InstantiationSound = l.Player2Appears;

            // EventManager, EnemySpawner, TimerManager, SceneParticleSystemManager,
            // ResultScreenManager and MultiplayerManager are taken with GetComponent, not added,
            // because LevelManager brings them.
            EventManager events = level.GetComponent<EventManager>();
            events.m_inCinematicMode = l.InCinematicMode;
            events.m_levelEnded = l.LevelEnded;
            events.m_canCountTime = l.CanCountTime;
            events.m_isPaused = l.IsPaused;
            events.m_levelEventsContainer = setup.Events;
            // Whether the first level event plays as soon as the level starts comes from the
            // setup.
            events.m_playFirstEventAtStart = setup.PlayFirstEventAtStart;
            events.m_dialogueBoxManager = dialogues;
            events.m_informativeMarkManager = marks;

            EnemySpawner spawner = level.GetComponent<EnemySpawner>();
            spawner.m_destructibleElementManager = destructibleManager;
            spawner.m_currentCleanUpScore = l.CleanUpScore;
            spawner.m_currentCleanUpPercentage = l.CleanUpPercentage;
            spawner.m_isPaused = l.IsPaused;
            spawner.m_canSpawnEnemies = l.CanSpawnEnemies;
            spawner.m_spawnerData = setup.Enemies;
            spawner.m_newEnemyGroup = l.NewEnemyGroup;
            spawner.m_updateCleanUpUI = l.CleanUpUpdated;
            // The spawner starts with an empty activator list, and each activator gets a
            // back-reference to the spawner.
            spawner.m_destructibleActivators = new System.Collections.Generic.List<DestructibleActivator>();
            foreach (DestructibleActivator activator in destructibles.GetComponentsInChildren<DestructibleActivator>())
            {
                activator.m_enemySpawner = spawner;
            }

            TimerManager timerManager = level.GetComponent<TimerManager>();
            timerManager.m_currentTimer = l.CurrentTimer;
            timerManager.m_canCountTime = l.CanCountTime;
            // The timer receives LevelMake.Bool wrappers of the cinematic, level-ended and time-up
            // flags, while LevelManager and EventManager above receive l.LevelEnded itself.
            timerManager.m_inCinematicMode = LevelMake.Bool(l.InCinematicMode);
            timerManager.m_levelEnded = LevelMake.Bool(l.LevelEnded);
            timerManager.m_timeUp = LevelMake.Bool(l.TimeUp);
            timerManager.m_timeUpUi = timeUpUi;
            timerManager.m_updateUiTimer = l.TimerUpdated;
            // TimerManager raises l.TimeUpEvent, which the listeners at the end route to
            // CinematicAlpha.TimeUpFade.
            timerManager.m_timeUpEvent = l.TimeUpEvent;

            // The particle container comes from the setup, so each level brings its own.
            level.GetComponent<SceneParticleSystemManager>().m_particleSystemContainer = setup.Particles;

            ResultScreenManager resultManager = level.GetComponent<ResultScreenManager>();
            resultManager.m_resultScreenUi = results;
            resultManager.m_matchGameCurrentScore = saved.m_matchGameCurrentScore;
            resultManager.m_currentMaxMultiplierP1 = players[0].MaxMultiplier;
            resultManager.m_currentMaxMultiplierP2 = players[1].MaxMultiplier;
            resultManager.m_currentScoreP1 = players[0].Score;
            resultManager.m_currentScoreP2 = players[1].Score;
            resultManager.m_currentDestructionPercentageP1 = players[0].DestructionPercentage;
            resultManager.m_currentDestructionPercentageP2 = players[1].DestructionPercentage;
            resultManager.m_maxDestructibleElementsInScene = l.MaxDestructibleElements;
            resultManager.m_currentDestroyedDestructibleElementsP1 = players[0].DestroyedElements;
            resultManager.m_currentDestroyedDestructibleElementsP2 = players[1].DestroyedElements;
            resultManager.m_player1IsDead = players[0].IsDead;
            resultManager.m_player2IsDead = players[1].IsDead;
            resultManager.m_currentTimer = l.CurrentTimer;
            // Most fields here are the same player asset values the HUD and ScoreManager use, so
            // the results read the totals reached during play.
            resultManager.m_levelStadistics = setup.Statistics;

            MultiplayerManager multiplayer = level.GetComponent<MultiplayerManager>();
            // Player 2's character comes from GameAssets.Player2Characters, and the portrait is
            // chosen through MultiplayerSelectionUpdated.
            multiplayer.m_playableCharacters = GameAssets.Player2Characters;
            multiplayer.m_player2Portrait = l.Player2Portrait;
            multiplayer.m_multiplayerEnabled = stats.m_inMultiplayerMode;
            multiplayer.m_multiplayerAllowed = l.MultiplayerAllowed;
            multiplayer.m_player2AllowedToPause = l.Player2AllowedToPause;
            multiplayer.m_gameIsPaused = l.IsPaused;
            multiplayer.m_allowMultiplayer = l.AllowMultiplayer;
            multiplayer.m_disallowMultiplayer = l.DisallowMultiplayer;
            multiplayer.m_enableMultiplayer = l.EnableMultiplayer;
            multiplayer.m_disableMultiplayer = l.DisableMultiplayer;
            multiplayer.m_multiplayerSelectionEnabled = l.MultiplayerSelectionEnabled;
            multiplayer.m_multiplayerSelectionUpdated = l.MultiplayerSelectionUpdated;

            ScoreManager score = level.AddComponent<ScoreManager>();
            // The multiplier's margin time is 1.5.
            score.m_multiplierMarginTime = LevelMake.Float(1.5f);
            score.m_isPaused = l.IsPaused;
            score.m_currentPlayer1MultiplierValue = players[0].Multiplier;
            score.m_currentPlayer1Score = players[0].Score;
            score.m_currentPlayer2MultiplierValue = players[1].Multiplier;
            score.m_currentPlayer2Score = players[1].Score;
            score.m_currentMaxMultiplierP1 = players[0].MaxMultiplier;
            score.m_currentMaxMultiplierP2 = players[1].MaxMultiplier;
            // ScoreManager writes the players' Score and Multiplier values that the HUD labels
            // show, and raises the update events wired to them at the end.
            score.m_currentDestructionScore = l.DestructionScore;
            score.m_updatePlayer1ScoreUI = players[0].ScoreUiUpdated;
            score.m_updatePlayer2ScoreUI = players[1].ScoreUiUpdated;
            score.m_finishPlayer1ScoreMultiplier = players[0].MultiplierFinished;
            score.m_finishPlayer2ScoreMultiplier = players[1].MultiplierFinished;
            score.m_updatePlayer1ScoreMultiplierUI = players[0].MultiplierUiUpdated;
            score.m_updatePlayer2ScoreMultiplierUI = players[1].MultiplierUiUpdated;

            // Pause reads l.PauseAllowed and l.Player2AllowedToPause and sets l.IsPaused, the flag
            // the other components check.
            PauseManager pauseManager = level.AddComponent<PauseManager>();
            pauseManager.m_isPaused = l.IsPaused;
            pauseManager.m_pauseAllowed = l.PauseAllowed;
            pauseManager.m_player2AllowedToPause = l.Player2AllowedToPause;

            UnlockmentsManager unlocks = level.AddComponent<UnlockmentsManager>();
            // The saved lists are turned into arrays with ToArray, which makes new arrays holding
            // the same elements.
            GameAssets.Set(unlocks, "m_levelsUnlocked", saved.m_levelsUnlocked);
            GameAssets.Set(unlocks, "m_characterSuitsStates", saved.m_charactersSuitsStates.ToArray());
            GameAssets.Set(unlocks, "m_levelStatistics", saved.m_levelStatistics.ToArray());
            level.AddComponent<ProjectilesManager>();
            // Only setups with InfiniteAmmo get the control icons and the ControlTestManager.
            if (setup.InfiniteAmmo)
            {
                ControlIcons(hud, players[0]);
                // The six ammo values go in this order: player 1's heavy machine gun, flamethrower
                // and grenades, then player 2's.
                level.AddComponent<ControlTestManager>().m_playerAmmo = new[]
                {
                    players[0].HeavyMachinegunAmmo, players[0].FlamethrowerAmmo, players[0].GrenadeAmmo,
                    players[1].HeavyMachinegunAmmo, players[1].FlamethrowerAmmo, players[1].GrenadeAmmo,
                };
            }

            // What the scene's listeners call when the level's events are raised.
            Listen(level, l.EnemyDestroyed, spawner.OnEnemyDefeated);
            // Each event's listener sits on the level object unless it drives one crosshair, in
            // which case it sits on that crosshair's object.
            Listen(level, l.TimerUpdated, timer.UpdateTimer);
            Listen(level, l.CleanUpUpdated, cleanUp.SetCleanUpPercentage);
            Listen(level, l.TimeUpEvent, alpha.TimeUpFade);
            Listen(level, l.PlayersDead, alpha.LackOfLivesFade);
            // Player 2's crosshair appears when multiplayer is enabled. Nothing here hides it
            // again.
            Listen(level, l.EnableMultiplayer, () => crosshairs[1].gameObject.SetActive(true));
            Listen(crosshairs[0].gameObject, l.Player1Death, crosshairs[0].CheckIfPlayerIsDead);
            Listen(crosshairs[1].gameObject, l.Player2Death, crosshairs[1].CheckIfPlayerIsDead);
            for (int i = 0; i < 2; i++)
            {
                PlayerAssets p = players[i];
                // The lambdas capture n, not i. A for loop has one i for every pass, so a closure
                // over i would read 2 after the loop.
                int n = i;
                Listen(level, p.ScoreUiUpdated, scores[i].ChangeScore);
                Listen(level, p.MultiplierUiUpdated, multipliers[i].ChangeScoreMultiplier);
                Listen(level, p.MultiplierFinished, multipliers[i].AnimateExit);
                // Shooting turns the crosshair's raycasting on, and stopping turns it off.
                Listen(crosshairs[i].gameObject, p.StartedShooting, () => crosshairs[n].SetRaycastingState(true));
                Listen(crosshairs[i].gameObject, p.StoppedShooting, () => crosshairs[n].SetRaycastingState(false));
                Listen(crosshairs[i].gameObject, p.WeaponChanged, crosshairs[i].ChangeCrosshairSprite);
                Listen(crosshairs[i].gameObject, p.ShotGrenade, crosshairs[i].OnSetPointToShoot);
                // In the game these sit on the player prefab and call its own components; a copied
                // prefab's listeners would still call the prefab here, so they sit on the level
                // object and reach the spawned player.
                Listen(level, p.ForceWeaponChange, () => Player<PlayerWeaponChange>(n)?.ChangePlayerWeapon(1));
                // The reaction state and movement state set below come from the player's own
                // assets.
                Listen(level, p.Reacting, () => Player<PlayerStateManager>(n)?.SetCurrentState(p.ReactionState));
                Listen(level, p.ThrowingGrenade, () => Player<PlayerAnimationManager>(n)?.PlayerAnimationEventListener("ShootGrenade"));
                // A melee attack first enables the melee props, then plays the attack, in this
                // order on the same player.
                Listen(level, p.MeleeAttacking, () =>
                {
                    Player<PlayerAnimationManager>(n)?.PlayerAnimationEventListener("EnableMeleeProps");
                    Player<PlayerAnimationManager>(n)?.PlayerAnimationEventListener("MeleeAttack");
                });
                // When an action ends, the player becomes vulnerable again and goes back to its
                // movement state.
                Listen(level, p.ActionEnded, () =>
                {
                    Player<PlayerAnimationManager>(n)?.PlayerAnimationEventListener("MakePlayerVulnerable");
                    Player<PlayerStateManager>(n)?.SetCurrentState(p.MovementState);
                });
                // When a reaction ends, the melee props are disabled and the player goes back to
                // its movement state.
                Listen(level, p.ReactionEnded, () =>
                {
                    Player<PlayerAnimationManager>(n)?.PlayerAnimationEventListener("DisableMeleeProps");
                    Player<PlayerStateManager>(n)?.SetCurrentState(p.MovementState);
                });
            }
            // Activating last starts LevelManager, which spawns the player, after every listener
            // above is in place.
            level.SetActive(true);
        }

        /// <summary>A component of the spawned player 1 (0) or 2 (1), or null.</summary>
        private static T Player<T>(int number) where T : Component
        {
            // Null when no LevelManager instance exists, when number is not 0 and the slot
            // m_player2 is empty, or when the player has no T.
            LevelManager manager = LevelManager.Instance;
            GameObject player = manager == null ? null : number == 0 ? manager.m_player1 : manager.m_player2;
            return player != null ? player.GetComponent<T>() : null;
        }

        private static CallbackLayer Layer(string id, int layer)
        {
            // For example, Layer("Proj", 2) gives the mask 1 << 2, which is 4, at time scale 1.
            return new CallbackLayer { m_id = id, m_timeScale = 1f, m_layerMask = 1 << layer };
        }

        /// <summary>A listener on the host that calls the action when the event is raised.</summary>
        internal static GameEventListener Listen(GameObject host, GameEvent gameEvent, Action action)
        {
            // The response ignores the four values the raised event passes and just calls action.
            GameResponse response = new GameResponse();
            response.AddListener((i, f, s, o) => action());
            // The listener is added to the host, so it lives and is enabled with that host.
            GameEventListener listener = host.AddComponent<GameEventListener>();
            if (host.activeInHierarchy)
            {
                // Already enabled, so OnEnable ran before the event was set.
                listener.InitializeListener(gameEvent, response);
            }
            else
            {
                // On an inactive host, the event and response wait in the listener's fields for
                // its own enable.
                listener.Event = gameEvent;
                listener.Response = response;
            }
            return listener;
        }

        /// <summary>The rig CameraMovement and CameraOrientation move, with the main camera inside.</summary>
        private static void CameraRig(LevelSetup setup)
        {
            // Movement, orientation, the animator, the shake and the result-screen camera all sit
            // on the one rig, so they move the cameras under it together. The rig is activated
            // only after all three cameras exist.
            LevelAssets l = GameAssets.Level;
            GameObject rig = Inactive("CameraRig");
            CameraMovement movement = rig.AddComponent<CameraMovement>();
            // Multiplayer mode is taken from the stats as they are when the scene is built.
            movement.m_multiplayerModeEnabled = LevelMake.Bool(GameAssets.GameStats.m_inMultiplayerMode);
            movement.m_maxPlayerOffset = LevelMake.Float(2f);
            movement.m_maxMultiplayerOffset = LevelMake.Float(3f);
            movement.m_cameraSpeed = LevelMake.Float(4f);
            movement.m_isPaused = l.IsPaused;
            movement.m_distanceBetweenPlayers = l.DistanceBetweenPlayers;
            movement.m_maxDistanceBetweenPlayers = l.MaxDistanceBetweenPlayers;
            movement.m_player1DirectionFactor = GameAssets.Players[0].DirectionFactor;
            movement.m_player2DirectionFactor = GameAssets.Players[1].DirectionFactor;
            CameraOrientation orientation = rig.AddComponent<CameraOrientation>();
            // Orientation runs the setup's camera events. Its pause flag is a fresh BoolReference
            // of its own, not the level's IsPaused.
            orientation.m_cameraOrientationEventHolder = setup.CameraEvents;
            orientation.m_orientationPaused = new BoolReference();
            orientation.m_defaultRotationDuration = LevelMake.Float(1f);
            orientation.m_levelEnded = l.LevelEnded;
            orientation.m_isPaused = l.IsPaused;
            rig.AddComponent<Animator>();
            rig.AddComponent<CameraShake>().m_isPause = l.IsPaused;
            CameraResultScreenBehaviour results = rig.AddComponent<CameraResultScreenBehaviour>();
            results.m_postProcessing = rig.AddComponent<PostProcessVolume>();
            results.m_environmentCamera = Child(rig, "EnvironmentCamera").AddComponent<Camera>();
            // The main one once the results have switched the main camera off.
            results.m_environmentCamera.gameObject.tag = "MainCamera";
            results.m_playerCamera = Child(rig, "PlayerCamera").AddComponent<Camera>();
            results.m_resultScreenPlane = Child(rig, "ResultPlane").AddComponent<SpriteRenderer>();
            GameObject main = Child(rig, "Main Camera");
            // "Main Camera" also carries the scene's only AudioListener.
            main.tag = "MainCamera";
            main.AddComponent<Camera>();
            main.AddComponent<AudioListener>();
            rig.SetActive(true);
        }

        /// <summary>
        /// A player's panel on the HUD: the portrait and the health counter, which shakes on a loss.
        /// Player 1's fades while Shoot is held; player 2's shows the blinking join prompt while
        /// player 2 may drop in, and the portrait of the character being chosen.
        /// </summary>
        private static void PlayerPanel(GameObject hud, PlayerAssets p)
        {
            // p.Number is 0 or 1, so objects are named with 1 or 2, for example "PlayerP2".
            LevelAssets l = GameAssets.Level;
            GameObject panel = Child(hud, "PlayerP" + (p.Number + 1));
            panel.AddComponent<CanvasGroup>();
            PlayerPortraitUI portrait = Child(panel, "PortraitP" + (p.Number + 1)).AddComponent<Image>().gameObject.AddComponent<PlayerPortraitUI>();
            // Player 1 gets the game's player 1 portrait, and player 2 the level's portrait value.
            GameAssets.Set(portrait, "m_portrait", p.Number == 0 ? GameAssets.Player1Portrait : l.Player2Portrait);
            Text count = Child(panel, "HealthP" + (p.Number + 1)).AddComponent<Text>();
            count.gameObject.AddComponent<ScreenEcho>();
            PlayerHealthUI health = count.gameObject.AddComponent<PlayerHealthUI>();
            health.m_text = count;
            // The counter starts from the player's Lives value. Both damage and added health call
            // SetHealthValue.
            health.m_currentPlayerHealth = LevelMake.Int(p.Lives);
            Listen(panel, p.Damaged, health.SetHealthValue);
            Listen(panel, p.HealthAdded, health.SetHealthValue);
            // Player 1's panel gets the fade component and returns here. Only player 2's gets the
            // join prompt and the portrait change.
            if (p.Number == 0)
            {
                PlayerUIAlphaManager fade = panel.AddComponent<PlayerUIAlphaManager>();
                fade.m_fadeAlpha = LevelMake.Float(0.3f);
                fade.m_fadeDuration = LevelMake.Float(0.2f);
                fade.m_cinematicMode = LevelMake.Bool(l.InCinematicMode);
                return;
            }
            Listen(panel, l.MultiplayerSelectionUpdated, portrait.ChangePortrait);
            Text press = Child(panel, "Player2Press").AddComponent<Text>();
            // The prompt text is fixed, and the prompt starts hidden.
            press.text = "2P: press Pause";
            press.gameObject.AddComponent<ScreenEcho>();
            press.gameObject.AddComponent<Player2PressUI>();
            press.gameObject.SetActive(false);
            // Shown when multiplayer is allowed, and hidden again when it is disallowed or once
            // player 2 has joined.
            Listen(panel, l.AllowMultiplayer, () => press.gameObject.SetActive(true));
            Listen(panel, l.DisallowMultiplayer, () => press.gameObject.SetActive(false));
            Listen(panel, l.EnableMultiplayer, () => press.gameObject.SetActive(false));
        }

        /// <summary>A player's crosshair: an image on the canvas that the aim axes move.</summary>
        private static CrosshairBehaviour Crosshair(GameObject canvas, PlayerAssets p)
        {
            // One crosshair per player, numbered from p.Number.
            LevelAssets l = GameAssets.Level;
            GameObject go = Child(canvas, "CrosshairP" + (p.Number + 1));
            go.AddComponent<Image>();
            CrosshairBehaviour crosshair = go.AddComponent<CrosshairBehaviour>();
            GameAssets.Set(crosshair, "m_currentCrosshairAsset", p.CrosshairSprite);
            GameAssets.Set(crosshair, "m_shootImpactHit", p.ShootImpactHit);
            crosshair.m_playerNumber = LevelMake.Int(p.Number);
            crosshair.m_isPaused = l.IsPaused;
            crosshair.m_playerShootPermission = p.ShootPermission;
            crosshair.m_gyroAimingEnabled = l.GyroAiming;
            crosshair.m_simplifiedControlOption = GameAssets.PersistentData.m_simplifiedControlEnabled;
            crosshair.m_simplifiedControlActive = p.SimplifiedControlActive;
            crosshair.m_playerIsDead = p.IsDead;
            // The speed is the saved setting, read when the level is built.
            crosshair.m_crosshairSpeed = LevelMake.Float(GameAssets.PersistentData.m_crossHairSpeed);
            crosshair.m_tvTargetDistance = LevelMake.Float(5f);
            crosshair.m_normalBehaviourDuration = LevelMake.Float(0.5f);
            crosshair.m_normalFadeAlpha = LevelMake.Float(0.7f);
            crosshair.m_fadeOutAlpha = LevelMake.Float(0.3f);
            crosshair.m_fadeDuration = LevelMake.Float(0.2f);
            crosshair.m_scaleDuration = LevelMake.Float(0.1f);
            crosshair.m_scaleSize = LevelMake.Float(1.2f);
            // Shots are cast against the Enemies and DestructibleEnvironment layers only.
            crosshair.m_layerMask = LayerMask.GetMask("Enemies", "DestructibleEnvironment");
            return crosshair;
        }

        /// <summary>The dialogue boxes the level events show: a pooled box with its text (echoed), background and tail.</summary>
        private static DialogueBoxManager Dialogues(GameObject canvas)
        {
            // One DialogueBox is set up on a prefab object built by LevelMake.Prefab, and
            // DialogueBoxManager takes it as m_dialogueBox.
            GameObject box = LevelMake.Prefab("DialogueBox");
            box.AddComponent<RectTransform>();
            DialogueBox dialogue = box.AddComponent<DialogueBox>();
            dialogue.m_dialogueContainer = GameAssets.EventStrings;
            dialogue.m_boxBackground = LevelMake.Child(box, "Background", Vector3.zero).AddComponent<Image>();
            dialogue.m_dialogueTail = LevelMake.Child(box, "Tail", Vector3.zero).AddComponent<Image>();
            dialogue.m_text = LevelMake.Child(box, "DialogueText", Vector3.zero).AddComponent<Text>();
            dialogue.m_text.gameObject.AddComponent<ScreenEcho>();
            // The two box sprites are new sprites carrying only a name.
            dialogue.m_normalBox = new Sprite { name = "Bocadillo" };
            dialogue.m_exclamationBox = new Sprite { name = "BocadilloExclamacion" };
            dialogue.m_originalFontSize = LevelMake.Float(24f);
            dialogue.m_isPause = GameAssets.Level.IsPaused;
            DialogueBoxManager manager = Child(canvas, "DialogueBoxes").AddComponent<DialogueBoxManager>();
            manager.m_dialogueBox = dialogue;
            // The manager takes the current language and the font container for localized text.
            manager.m_currentLanguage = GameAssets.CurrentLanguage;
            manager.m_localizationFontContainer = GameAssets.Fonts;
            return manager;
        }

        /// <summary>The informative mark the level events put on what the player must notice: four arrows that close in.</summary>
        private static InformativeMarkManager Marks(GameObject canvas)
        {
            // A single CrosshairInformativeMark is built under "InformativeMarks" and handed to
            // the manager.
            GameObject go = Child(canvas, "InformativeMarks");
            GameObject crosshair = Child(go, "CrosshairInformativeMark");
            crosshair.AddComponent<RectTransform>();
            CrosshairInformativeMark mark = crosshair.AddComponent<CrosshairInformativeMark>();
            mark.m_rightArrowImage = Child(crosshair, "Right").AddComponent<Image>();
            mark.m_leftArrowImage = Child(crosshair, "Left").AddComponent<Image>();
            mark.m_upArrowImage = Child(crosshair, "Up").AddComponent<Image>();
            mark.m_downArrowImage = Child(crosshair, "Down").AddComponent<Image>();
            // The arrows move for 0.3 and start with a 0.1 delay.
            mark.m_arrowMovementDuration = LevelMake.Float(0.3f);
            mark.m_arrowMovementDelay = LevelMake.Float(0.1f);
            mark.m_isPause = GameAssets.Level.IsPaused;
            InformativeMarkManager manager = go.AddComponent<InformativeMarkManager>();
            manager.m_crosshairInformativeMark = mark;
            return manager;
        }

        /// <summary>The control test's icons of the buttons: the normal set, or the simplified one while that control is on.</summary>
        private static void ControlIcons(GameObject hud, PlayerAssets player)
        {
            // Built inactive, then parented to the HUD with worldPositionStays false, so it keeps
            // its local layout.
            GameObject go = Inactive("ControlIcons");
            go.transform.SetParent(hud.transform, false);
            TestControlIcons icons = go.AddComponent<TestControlIcons>();
            icons.m_simplifiedControlActive = player.SimplifiedControlActive;
            icons.m_normalIconsTransform = Child(go, "Normal").AddComponent<RectTransform>();
            icons.m_simplifiedIconsTransform = Child(go, "Simplified").AddComponent<RectTransform>();
            icons.m_normalIcons = icons.m_normalIconsTransform.gameObject;
            icons.m_simplifiedIcons = icons.m_simplifiedIconsTransform.gameObject;
            // The simplified set starts hidden, and TestControlIcons switches sets through
            // m_simplifiedControlActive.
            icons.m_simplifiedIcons.SetActive(false);
            go.SetActive(true);
        }

        /// <summary>
        /// A prefab object with an added Text, used for each player's score popup.
        /// </summary>
        private static GameObject Popup(string name)
        {
            GameObject go = LevelMake.Prefab(name);
            go.AddComponent<Text>();
            return go;
        }

        /// <summary>The results: labels, the count texts and the option to go on.</summary>
        private static ResultScreenUI Results(GameObject canvas)
        {
            // The result screen is built under the canvas and returned for ResultScreenManager.
            PlayerAssets[] players = GameAssets.Players;
            GameObject go = Child(canvas, "ResultScreen");
            ResultScreenUI results = go.AddComponent<ResultScreenUI>();
            // The "stage cleared" entry is a Text's RectTransform, and the three section labels
            // are bare RectTransforms.
            results.m_stageClearedSprite = Child(go, "StageCleared").AddComponent<Text>().rectTransform;
            results.m_timeBonusLabel = Child(go, "TimeBonusLabel").AddComponent<RectTransform>();
            results.m_comboLabel = Child(go, "ComboLabel").AddComponent<RectTransform>();
            results.m_destructionLabel = Child(go, "DestructionLabel").AddComponent<RectTransform>();
            results.m_timeBonusValueText = Child(go, "TimeBonus").AddComponent<Text>();
            results.m_comboValueTextP1 = Child(go, "ComboP1").AddComponent<Text>();
            results.m_destructionValueTextP1 = Child(go, "DestructionP1").AddComponent<Text>();
            results.m_totalScoreValueTextP1 = Child(go, "TotalP1").AddComponent<Text>();
            results.m_comboValueTextP2 = Child(go, "ComboP2").AddComponent<Text>();
            results.m_destructionValueTextP2 = Child(go, "DestructionP2").AddComponent<Text>();
            results.m_totalScoreValueTextP2 = Child(go, "TotalP2").AddComponent<Text>();
            results.m_totalScoreLabel = Child(go, "TotalLabel").AddComponent<Text>();
            // Only the seven value texts print through ScreenEcho. The labels and the total label
            // do not.
            foreach (Text tally in new[] { results.m_timeBonusValueText, results.m_comboValueTextP1, results.m_destructionValueTextP1, results.m_totalScoreValueTextP1,
                results.m_comboValueTextP2, results.m_destructionValueTextP2, results.m_totalScoreValueTextP2 })
            {
                tally.gameObject.AddComponent<ScreenEcho>();
            }
            results.m_inMultiplayerMode = GameAssets.GameStats.m_inMultiplayerMode;
            results.m_currentMaxComboP1 = players[0].MaxMultiplier;
            results.m_currentDestructionPercentageP1 = players[0].DestructionPercentage;
            results.m_currentScoreP1 = players[0].Score;
            results.m_currentMaxComboP2 = players[1].MaxMultiplier;
            results.m_currentDestructionPercentageP2 = players[1].DestructionPercentage;
            results.m_currentScoreP2 = players[1].Score;
            results.m_countSoundEffect = GameAssets.Level.Count;
            results.m_comboSoundEffect = GameAssets.Level.Combo;

            // The option takes player 1's lives and ammo only.
            GameObject next = Child(go, "ContinueToNextLevel");
            next.AddComponent<CanvasGroup>();
            ContinueToNextLevelOption option = next.AddComponent<ContinueToNextLevelOption>();
            option.m_globalGameStats = GameAssets.GameStats;
            option.m_fade = Child(go, "NextLevelFade").AddComponent<Image>();
            option.m_fade.gameObject.SetActive(false);
            GameAssets.Set(option, "m_currentLives", players[0].Lives);
            GameAssets.Set(option, "m_currentCredits", GameAssets.Level.Credits);
            GameAssets.Set(option, "m_currentGrenadeAmmo", players[0].GrenadeAmmo);
            GameAssets.Set(option, "m_currentHeavyMachinegunAmmo", players[0].HeavyMachinegunAmmo);
            GameAssets.Set(option, "m_currentFlamethrowerAmmo", players[0].FlamethrowerAmmo);
            GameAssets.Set(option, "m_matchGameCurrentScore", GameAssets.PersistentData.m_matchGameCurrentScore);
            GameAssets.Set(option, "m_saveData", GameAssets.PersistentData.m_matchGameSaveData);
            // The option starts hidden and is given to the result screen as
            // m_continueToNextLevelOption.
            next.SetActive(false);
            results.m_continueToNextLevelOption = next;
            return results;
        }

        /// <summary>The pause screen: a dialog layer with the leave-game dialog (Back leaves, Start returns).</summary>
        private static void PauseDialog(GameObject canvas)
        {
            // The pause screen is not shown at start; its dialog layer controller shows the
            // leave-game dialog.
            GameObject go = Child(canvas, "PauseUI");
            UIPauseController controller = go.AddComponent<UIPauseController>();
            controller.m_showsScreenOnInit = false;
            GameObject layer = Child(go, "Dialogs");
            controller.m_dialogLayerController = layer.AddComponent<UIDialogLayerController>();
            GameObject dialog = Child(layer, "LeaveGameDialog");
            PauseLeaveGameDialog leave = dialog.AddComponent<PauseLeaveGameDialog>();
            GameObject fade = Child(go, "Fade");
            fade.AddComponent<Image>();
            leave.m_fade = fade.AddComponent<FadeTrigger>();
            // The dialog gets the stats' current level order line, the level's pause flag and the
            // saved match data.
            GameAssets.Set(leave, "m_levelsOrderLine", GameAssets.GameStats.m_currentLevelOrderLine);
            GameAssets.Set(leave, "m_gameIsPaused", GameAssets.Level.IsPaused);
            GameAssets.Set(leave, "m_saveData", GameAssets.PersistentData.m_matchGameSaveData);
            leave.m_leaveGameButton = Child(dialog, "Leave").AddComponent<Button>();
            leave.m_continueGameButton = Child(dialog, "Continue").AddComponent<Button>();
            // The buttons call the dialog's own methods. The option array is empty, so navigation
            // has no AUIOption entries.
            leave.m_leaveGameButton.onClick.AddListener(leave.LeaveGameWithButton);
            leave.m_continueGameButton.onClick.AddListener(leave.ReturnToGameWithButton);
            leave.m_options = new AUIOption[0];
            leave.m_playersListened = UINavigationScreen.PlayersList.All;
            dialog.SetActive(false);
        }

        /// <summary>
        /// The ordinary levels' scenery, right of the enemies' way: a barrel that blinks when shot and
        /// explodes on the enemies round it, shielding two crates that no shot breaks until it has
        /// gone; a balloon the wind sways, gone after a while, whose pack drops its item by chance.
        /// </summary>
        private static void Scenery(GameObject destructibles)
        {
            // The barrel's box collider is centred 0.6 up with a height of 1.2, so it spans y 0 to
            // 1.2 at the barrel's feet.
            GameObject scenery = Inactive("Scenery");
            GameObject barrel = LevelMake.Child(scenery, "Barril", new Vector3(6f, 0f, 14f), LayerMask.NameToLayer("DestructibleEnvironment"));
            BoxCollider box = barrel.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.6f, 0f);
            box.size = new Vector3(1f, 1.2f, 1f);
            ExplosionBarrel explosive = barrel.AddComponent<ExplosionBarrel>();
            explosive.m_renderer = barrel.AddComponent<MeshRenderer>();
            // A single material named "BarrilFlash" with no shader.
            explosive.m_renderer.sharedMaterials = new[] { new Material((Shader)null) { name = "BarrilFlash" } };
            // The barrel takes 5 energy, against 3 for a crate from Destructible.
            explosive.m_energy = 5;
            explosive.m_explosionFX = LevelMake.Effect("BarrilExplosion");
            // The explosion hits only the Enemies layer.
            explosive.m_layerMask = LayerMask.GetMask("Enemies");
            explosive.m_enemy = GameAssets.CommonEnemy.GetComponent<Enemy>();
            MakeVulnarableInOtherDisable shield = barrel.AddComponent<MakeVulnarableInOtherDisable>();
            shield.m_elementsToMakeVulnerableOnDeath = new DestructibleElement[2];
            // The crates stand at y 0.75 and 2.25, so the two 1.5 boxes stack from 0 to 3. Each is
            // found by name in "Destructibles", where Destructible put it, and made indestructible
            // until the barrel's component reaches them.
            for (int i = 0; i < 2; i++)
            {
                Destructible(destructibles, "CajaTrasBarril" + (i + 1), new Vector3(7f, 0.75f + 1.5f * i, 17f), GameAssets.AmmoItem);
                shield.m_elementsToMakeVulnerableOnDeath[i] = destructibles.transform.Find("CajaTrasBarril" + (i + 1)).GetComponent<DestructibleElement>();
                shield.m_elementsToMakeVulnerableOnDeath[i].m_parameters.m_indestructible = true;
            }

            // The balloon sways up to 4 degrees around x over 2 seconds and up to 8 around z over
            // 1.5, with no y sway. Each start is delayed by a random time of up to 1 second.
            GameObject balloon = LevelMake.Child(scenery, "Globo", new Vector3(-7f, 5f, 12f));
            balloon.AddComponent<MeshRenderer>();
            WindAnimation wind = balloon.AddComponent<WindAnimation>();
            wind.m_isPaused = GameAssets.Level.IsPaused;
            wind.m_randomStartDelay = new BoolReference { ConstantValue = true };
            wind.m_maxDelay = LevelMake.Float(1f);
            wind.m_xAxisMinDegrees = LevelMake.Float(-4f);
            wind.m_xAxisMaxDegrees = LevelMake.Float(4f);
            wind.m_xAxisDuration = LevelMake.Float(2f);
            wind.m_yAxisMinDegrees = LevelMake.Float(0f);
            wind.m_yAxisMaxDegrees = LevelMake.Float(0f);
            wind.m_yAxisDuration = LevelMake.Float(0f);
            wind.m_zAxisMinDegrees = LevelMake.Float(-8f);
            wind.m_zAxisMaxDegrees = LevelMake.Float(8f);
            wind.m_zAxisDuration = LevelMake.Float(1.5f);
            TimedDeactivator flight = balloon.AddComponent<TimedDeactivator>();
            // The balloon is deactivated after 8 (counted with pause), and its ItemSpawner holds
            // the ammo item.
            flight.m_timeToDeactivate = LevelMake.Float(8f);
            flight.m_isPaused = GameAssets.Level.IsPaused;
            balloon.AddComponent<ItemSpawner>().m_item = GameAssets.AmmoItem.GetComponent<Item>();
            scenery.SetActive(true);
        }

        /// <summary>A destructible crate that always drops its item.</summary>
        private static void Destructible(GameObject manager, string name, Vector3 position, GameObject item)
        {
            // Each crate is a 1.5 cube collider on the DestructibleEnvironment layer at the given
            // world position. It counts toward each player's DestroyedElements and drops the given
            // item.
            PlayerAssets[] players = GameAssets.Players;
            GameObject go = Child(manager, name);
            go.layer = LayerMask.NameToLayer("DestructibleEnvironment");
            go.transform.position = position;
            go.AddComponent<BoxCollider>().size = Vector3.one * 1.5f;
            go.AddComponent<MeshRenderer>();
            DestructibleElement element = go.AddComponent<DestructibleElement>();
            element.m_isPaused = GameAssets.Level.IsPaused;
            element.m_timerCanCount = GameAssets.Level.CanCountTime;
            element.m_layerMask = LayerMask.GetMask("Enemies");
            element.m_currentDestroyedDestructibleElementsP1 = players[0].DestroyedElements;
            element.m_currentDestroyedDestructibleElementsP2 = players[1].DestroyedElements;
            element.m_parameters = new DestructibleElementParameters
            {
                m_energia = 3,
                m_fuerzaTemblor = 0.05f,
                m_item = item.GetComponent<Item>(),
                m_sonidosImpacto = new System.Collections.Generic.List<Velberen.Plugins.Data.AudioData>(),
                m_objetosHijos = new GameObject[0],
            };
        }
    }
}
