// The example's first level and an ordinary level, played through their scenes and the players' input.
using System;
using System.IO;
using System.Linq;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class LevelTests : EngineTest
    {
        /// <summary>Starts the first level in a mode and lets its set-up run.</summary>
        internal static void StartLevel(GlobalGameStats.GameMode mode = GlobalGameStats.GameMode.Historia)
        {
            // The mode is stored before the scene starts so the level's set-up reads it. Historia
            // is the default.
            GameAssets.GameStats.m_currentGameMode = mode;
            Program.Start(GameAssets.LevelSceneName);
            // Half a second of engine time lets the set-up finish before the test goes on.
            EngineLoop.Run(0.5f);
        }

        /// <summary>Holds an action for a while, then lets it go for a frame or so.</summary>
        internal static void Hold(string action, float seconds, int player = 0)
        {
            // Player index 0 is player 1 and index 1 is player 2, as the drop-in test uses it.
            ReInput.StandInPress(player, action);
            EngineLoop.Run(seconds);
            ReInput.StandInRelease(player, action);
            // The extra 0.05 s lets the release be read before the next step, so two holds in a
            // row count as two presses.
            EngineLoop.Run(0.05f);
        }

        internal static GameObject Player1
        {
            // Read from LevelManager on each access, so it follows the player of the scene started
            // last.
            get { return LevelManager.Instance.m_player1; }
        }

        private static string Text(string name)
        {
            // GameObject.Find sees only active objects, so an inactive or missing name throws a
            // NullReferenceException here.
            return GameObject.Find(name).GetComponent<Text>().text;
        }

        [Fact]
        public void LevelSetsUpThePlayerCameraTimerAndFirstWave()
        {
            StartLevel();
            LevelData data = GameAssets.Level1.Data;

            // The player stands at x 0 and y 0, at the level's depth m_profundidadDelJugador.
            Assert.Equal(new Vector3(0f, 0f, data.m_profundidadDelJugador), Player1.transform.position);
            Assert.True(GameAssets.Players[0].CanMove.Value);
            Assert.Equal(data.m_CameraFov, Camera.main.fieldOfView);
            Assert.Equal(data.m_normalCameraOrientation.m_position.Value, Camera.main.transform.parent.position);
            // The timer counts down from m_tiempo, so it must already be lower after the 0.5 s of
            // set-up.
            Assert.True(GameAssets.Level.CurrentTimer.Value < data.m_tiempo);
            Assert.Equal(1, GameAssets.LevelsOrder.LastLevelPlayed);

            Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Length == 1, 2f));
            Assert.StartsWith("04:5", Text("TimerText"));
        }

        [Fact]
        public void TheWavesStartingSecondHoldsBackTheFirstEnemy()
        {
            EnemyGenerator waves = GameAssets.Level1.Enemies;
            float startingSecond = waves.m_segundoInicial;
            // The asset is shared by every test, so the old value is restored in finally even on
            // failure.
            waves.m_segundoInicial = 3f;
            try
            {
                StartLevel();
                // 0.5 s of set-up plus 2.5 s with no enemy covers the first 3 s. The next check
                // wants the enemy within 2 s after that.
                Assert.False(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Length > 0, 2.5f));
                Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Length == 1, 2f));
            }
            finally
            {
                waves.m_segundoInicial = startingSecond;
            }
        }

        [Fact]
        public void AimAxesMoveTheCrosshairAndShootingThroughItKillsTheEnemy()
        {
            StartLevel();
            Transform crosshair = GameObject.Find("CrosshairP1").transform;
            Hold("CrosshairHorizontalMovement", 0.5f);
            // The crosshair speed in pixels per second is 300 + 150 * CrossHairSpeed. The 0.5 s
            // hold should cover 45–55 % of it; for example, a setting of 2 gives 600 px/s and a
            // range of 270–330 px.
            float speed = 300f + 150f * GameAssets.CrossHairSpeed.Value;
            Assert.InRange(crosshair.localPosition.x, speed * 0.45f, speed * 0.55f);
            ReInput.StandInSetAxis(0, "CrosshairHorizontalMovement", -1f);
            // The axis is pushed back until x is at or past 0, then released, so the shot goes
            // through the centre; the wait's result is not checked.
            EngineLoop.RunUntil(() => crosshair.localPosition.x <= 0f, 1f);
            ReInput.StandInRelease(0, "CrosshairHorizontalMovement");
            EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Length == 1, 2f);
            Enemy enemy = UnityEngine.Object.FindObjectOfType<Enemy>();

            // After a 0.3 s burst, the last hit must be on the enemy's "cuerpo" collider and the
            // enemy must have begun dying.
            Hold("Shoot", 0.3f);

            Assert.Equal("cuerpo", GameAssets.Players[0].ShootImpactHit.Hit.collider.name);
            Assert.True(enemy.m_haveBeginDie);
            Assert.True(EngineLoop.RunUntil(() => enemy == null, 3f));
        }

        [Fact]
        public void PlayerMovesDodgesChangesWeaponThrowsAGrenadeAndBreaksFree()
        {
            StartLevel();
            PlayerAssets p = GameAssets.Players[0];
            PlayerHealthManager health = Player1.GetComponent<PlayerHealthManager>();

            Hold("MovementRight", 0.2f);
            // A 0.2 s hold, plus the release frame, must move the player between 0.9 and 1.1 m
            // right of x 0.
            Assert.InRange(Player1.transform.position.x, 0.9f, 1.1f);

            ReInput.StandInPress(0, "Esquiva");
            EngineLoop.Frame();
            // The dodge makes the player invulnerable and unable to react from its first frame.
            // The player is still invulnerable 0.5 s after release, and vulnerable again by 0.65
            // s.
            Assert.False(health.m_vulnerable);
            Assert.False(p.CanReact.Value);
            ReInput.StandInRelease(0, "Esquiva");
            EngineLoop.Run(0.5f);
            Assert.False(health.m_vulnerable);
            EngineLoop.Run(0.15f);
            Assert.True(health.m_vulnerable);
            Assert.True(p.CanReact.Value);

            // Each press moves one weapon to the right: the first lands on the heavy machine gun,
            // the second on the flamethrower.
            Hold("ChangeToRightWeapon", 0.05f);
            Assert.IsType<HeavyMachinegunWeapon>(p.CurrentWeapon.m_weapon);
            Hold("ChangeToRightWeapon", 0.05f);
            Assert.IsType<FlamethrowerWeapon>(p.CurrentWeapon.m_weapon);

            int grenades = p.GrenadeAmmo.CurrentAmmo;
            Hold("Granada", 0.05f);
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<GrenadeProjectile>() != null, 0.5f));
            Assert.Equal(grenades - 1, p.GrenadeAmmo.CurrentAmmo);

            // The player is left idle for up to 20 s until an enemy catches them. Single asserts
            // that exactly one enemy is grabbing.
            Assert.True(EngineLoop.RunUntil(() => p.IsCaught.Value, 20f));
            Assert.False(p.CanMove.Value);
            Enemy captor = UnityEngine.Object.FindObjectsOfType<Enemy>().Single(e => e.m_isAgarrando);
            EngineLoop.Run(0.2f);
            PlayerTests.BreakFree();
            // 0.9 s after breaking free, the captor must have begun dying and the player must be
            // able to move again.
            EngineLoop.Run(0.9f);
            Assert.False(p.IsCaught.Value);
            Assert.True(captor.m_haveBeginDie);
            Assert.True(p.CanMove.Value);
        }

        [Fact]
        public void ShootingTheCrateBreaksItAndItsItemIsPickedUp()
        {
            StartLevel();
            PlayerAssets p = GameAssets.Players[0];
            int ammo = p.FlamethrowerAmmo.CurrentAmmo;
            // The crate sits 270 px right of the screen's centre.
            ReInput.StandInSetAxis(0, "CrosshairHorizontalMovement", 1f);
            // The axis is held until the crosshair is at 270 px or further, over the crate, then
            // released.
            EngineLoop.RunUntil(() => GameObject.Find("CrosshairP1").transform.localPosition.x >= 270f, 2f);
            ReInput.StandInRelease(0, "CrosshairHorizontalMovement");

            Hold("Shoot", 0.3f);

            Assert.Null(GameObject.Find("Caja"));
            Assert.Equal(1, p.DestroyedElements.Value);
            AmmoItem item = UnityEngine.Object.FindObjectOfType<AmmoItem>();
            // After 0.6 s the dropped item must rest more than 1 m right of the player, so walking
            // right reaches it.
            EngineLoop.Run(0.6f);
            Assert.True(item.transform.position.x > Player1.transform.position.x + 1f);
            int score = p.Score.Value;
            ReInput.StandInPress(0, "MovementRight");
            Assert.True(EngineLoop.RunUntil(() => !item.gameObject.activeSelf, 1f));
            ReInput.StandInRelease(0, "MovementRight");
            // Picking up the item adds 20 flamethrower ammo and the item's own m_score to the
            // player's score.
            Assert.Equal(ammo + 20, p.FlamethrowerAmmo.CurrentAmmo);
            Assert.Equal(score + item.m_score.Value, p.Score.Value);
        }

        [Fact]
        public void AnItemThatWouldJumpPastTheScenesEdgeLandsInsideIt()
        {
            StartLevel();
            // The item jumps 1.5 m right of the player, who stands a metre from the edge.
            LevelManager.Instance.m_currentsceneXMax = Player1.transform.position.x + 1f;
            Item item = PelvaNix.ObjectPoolingManager.Instance.GetObject(GameAssets.AmmoItem).GetComponent<Item>();
            item.InstantiateItem(0);
            EngineLoop.Run(1f);
            Assert.InRange(item.transform.position.x, LevelManager.Instance.m_currentsceneXMin, LevelManager.Instance.m_currentsceneXMax);
        }

        [Fact]
        public void KillsInsideTheMarginRaiseTheComboAndTheHudShowsTheScore()
        {
            StartLevel();
            PlayerAssets p = GameAssets.Players[0];
            ReInput.StandInPress(0, "Shoot");
            // Shoot is held until the clean-up score reaches 2, giving a score of 300 and a
            // multiplier of 2.
            Assert.True(EngineLoop.RunUntil(() => GameAssets.Level.CleanUpScore.Value == 2f, 4f));
            ReInput.StandInRelease(0, "Shoot");

            Assert.Equal(300, p.Score.Value);
            Assert.Equal(2, p.Multiplier.Value);
            Assert.Equal("x2", Text("MultiplierTextP1"));
            // The multiplier falls back to 1 within 3 s, while MaxMultiplier keeps 2. The HUD
            // score text then catches up to "300".
            Assert.True(EngineLoop.RunUntil(() => p.Multiplier.Value == 1, 3f));
            Assert.Equal(2, p.MaxMultiplier.Value);
            Assert.True(EngineLoop.RunUntil(() => Text("ScoreP1") == "300", 1f));
            Assert.Equal("67%", Text("CleanUpText"));
        }

        [Fact]
        public void SecondPlayerDropsInWithTwoPausePressesInArcadeByLevel()
        {
            StartLevel(GlobalGameStats.GameMode.ArcadeByLevel);
            Assert.True(GameAssets.Level.MultiplayerAllowed.Value);

            // Player 2's first Pause press neither spawns player 2 nor pauses the level; only the
            // second press brings them in.
            Hold("Pause", 0.05f, 1);
            Assert.Null(LevelManager.Instance.m_player2);
            Assert.False(GameAssets.Level.IsPaused.Value);
            Hold("Pause", 0.05f, 1);

            GameObject player2 = LevelManager.Instance.m_player2;
            Assert.Equal(new Vector3(-1.5f, 0f, 2f), player2.transform.position);
            Assert.True(GameAssets.InMultiplayerMode.Value);
            Assert.NotNull(GameObject.Find("CrosshairP2"));
            // Player 2 shoots for 1.5 s, which scores for player 2 only; player 1 stays at 0.
            Hold("Shoot", 1.5f, 1);
            Assert.True(GameAssets.Players[1].Score.Value > 0);
            Assert.Equal(0, GameAssets.Players[0].Score.Value);
        }

        [Fact]
        public void ClearingTheWavesEndsTheLevelWithResultsRecordsAndUnlocks()
        {
            CharacterSuitsState dorothy = GameAssets.CharacterSuits[1];
            // Character 1's Historia suit is locked before the level starts, unlocked by the start
            // itself, and flagged for announcement.
            Assert.False(dorothy.IsSuitUnlocked("Historia"));
            StartLevel();
            Assert.True(dorothy.IsSuitUnlocked("Historia"));
            Assert.True(dorothy.m_mustAdvertiseUnlockment);
            ReInput.StandInPress(0, "Shoot");
            Assert.True(EngineLoop.RunUntil(() => GameAssets.Level.LevelEnded.Value, 10f));
            ReInput.StandInRelease(0, "Shoot");
            GameObject next = GameObject.Find("ResultScreen").transform.Find("ContinueToNextLevel").gameObject;
            // The continue button can take up to 15 s to show after the level ends.
            Assert.True(EngineLoop.RunUntil(() => next.activeSelf, 15f));

            LevelStadistics records = GameAssets.Level1Statistics;
            // The record total must equal the text of TotalP1. The match's current score must
            // equal that total cast to int.
            Assert.Equal(Text("TotalP1"), records.m_maxTotalScore.Value.ToString());
            Assert.Equal(GameAssets.Players[0].MaxMultiplier.Value, records.m_maxCombo.Value);
            Assert.True(records.m_momotaro.Value);
            Assert.Equal((int)records.m_maxTotalScore.Value, GameAssets.MatchGameCurrentScore.Value);

            Hold("Confirm", 0.05f);
            // Confirm leaves for the Loading scene, and a halfway match is saved.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != GameAssets.LevelSceneName, 2f));
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.True(GameAssets.MatchGameSaveData.m_existsHalfwayMatchGame);
        }

        [Fact]
        public void OrdinaryLevelOpensWithItsScriptedIntroThenItsEnemiesStrikeThePlayerDownToGameOver()
        {
            Program.Start("Level2");
            EngineLoop.Run(1f);
            // After 1 s the scripted intro is running in cinematic mode and showing its line.
            // Control returns within 0.5 s of the cinematic ending.
            Assert.True(GameAssets.Level.InCinematicMode.Value);
            Assert.Equal("Here they come. Stay sharp!", Text("DialogueText"));
            Assert.True(EngineLoop.RunUntil(() => !GameAssets.Level.InCinematicMode.Value, 3f));
            Assert.True(EngineLoop.RunUntil(() => GameAssets.Players[0].CanMove.Value, 0.5f));

            PlayerHealthManager health = Player1.GetComponent<PlayerHealthManager>();
            int lives = health.m_playerCurrentHealth.Value;
            Assert.True(EngineLoop.RunUntil(() => health.m_playerCurrentHealth.Value < lives, 8f));
            // After its blow, its return and its wait, the melee enemy comes on facing the player, as at first.
            Enemy melee = UnityEngine.Object.FindObjectsOfType<Enemy>().Single(e => e.m_currentState is CuerpoACuerpoEnemyState);
            Assert.True(EngineLoop.RunUntil(() => melee.m_isWaiting, 5f));
            Assert.True(EngineLoop.RunUntil(() => melee.m_isApproachingTarget, 5f));
            Assert.True(melee.m_mirarAlJugador);
            // Left unattended, the enemies bring the player down to the GameOver scene within 20
            // s.
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "GameOver", 20f));
        }

        [Fact]
        public void PauseFreezesTheLevelStartResumesAndBackLeavesForTheMenu()
        {
            StartLevel();
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Enemy>().Length == 1, 2f));
            Enemy enemy = UnityEngine.Object.FindObjectOfType<Enemy>();

            Hold("Pause", 0.05f);
            Assert.True(GameAssets.Level.IsPaused.Value);
            Assert.True(GameObject.Find("LeaveGameDialog").activeSelf);
            Vector3 position = enemy.transform.position;
            float timer = GameAssets.Level.CurrentTimer.Value;
            EngineLoop.Run(0.5f);
            // Over 0.5 s of pause, the enemy's position and the level timer must not change at
            // all.
            Assert.Equal(position, enemy.transform.position);
            Assert.Equal(timer, GameAssets.Level.CurrentTimer.Value);

            Hold("Start", 0.05f);
            Assert.False(GameAssets.Level.IsPaused.Value);
            EngineLoop.Run(0.2f);
            // After Start resumes the level, 0.2 s is enough for the enemy to move again.
            Assert.NotEqual(position, enemy.transform.position);

            Hold("Pause", 0.05f);
            // Back from the pause dialog leaves for Loading with the pause cleared. It keeps level
            // 1 as the next level to load and marks a halfway match as saved.
            Hold("Back", 0.05f);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name != GameAssets.LevelSceneName, 2f));
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.False(GameAssets.Level.IsPaused.Value);
            Assert.Equal(1, GameAssets.LevelsOrder.NextLevelToLoad);
            Assert.True(GameAssets.MatchGameSaveData.m_existsHalfwayMatchGame);
        }
    }
}
