// Time-up, game over and continue; credits: through the example's scenes, as the program runs them.
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shares the "Engine" collection, so these scene-driving tests never run in parallel.
    /// </summary>
    [Collection("Engine")]
    public class EndTests : EngineTest
    {
        private readonly List<string> m_scenes = new List<string>();

        private static string Active => SceneManager.GetActiveScene().name;

        /// <summary>
        /// The handler is added after Program.Start, yet each test expects its start scene first in
        /// m_scenes, so they rely on that scene's sceneLoaded firing after this subscription.
        /// </summary>
        private void Start(string scene)
        {
            Program.Start(scene);
            SceneManager.sceneLoaded += (s, mode) => m_scenes.Add(s.name);
        }

        /// <summary>
        /// Holds the action on player 0 for 0.1 s of EngineLoop time, then releases it.
        /// </summary>
        private static void Press(string action)
        {
            ReInput.StandInPress(0, action);
            EngineLoop.Run(0.1f);
            ReInput.StandInRelease(0, action);
        }

        /// <summary>
        /// File.ReadAllText throws if the save does not exist, so callers either check for the file
        /// first or expect a save.
        /// </summary>
        private string Saved()
        {
            return File.ReadAllText(Path.Combine(m_data, "SaveData", "ZPIW_SavedData.dat"));
        }

        [Fact]
        public void TimeUpEndsInGameOverAndContinuingSpendsACreditAndReloadsTheLevel()
        {
            GameAssets.GameStats.m_currentGameMode = GlobalGameStats.GameMode.Arcade;
            GameAssets.GameStats.m_player1Character = GameAssets.Player1Character;
            GameAssets.Level.Credits.Value = 1;
            // A one-second level clock makes the level end in time-up almost at once.
            GameAssets.Level1.Data.m_tiempo = 1f;
            GameAssets.LevelsOrder.NextLevelToLoad = 1;
            Start("Loading");

            Assert.True(EngineLoop.RunUntil(() => Active == "GameOver", 15f));
            // Lives are set to 0 here, so the value 2 checked at the end must come from the
            // continue.
            GameAssets.Players[0].Lives.Value = 0;
            EngineLoop.Run(2f);
            Press("Confirm");
            // Five loads: start, level and game over, then Loading and the level again after
            // Confirm.
            Assert.True(EngineLoop.RunUntil(() => m_scenes.Count == 5, 10f));

            Assert.Equal(new[] { "Loading", GameAssets.LevelSceneName, "GameOver", "Loading", GameAssets.LevelSceneName }, m_scenes);
            Assert.Equal(0, GameAssets.Level.Credits.Value);
            Assert.Equal(2, GameAssets.Players[0].Lives.Value);
        }

        /// <summary>A level started directly holds its place in the level order: lost in story mode and
        /// continued, it is loaded again through its cut-scene.</summary>
        [Fact]
        public void ALevelStartedDirectlyComesBackThroughItsCutSceneOnContinue()
        {
            GameAssets.GameStats.m_currentGameMode = GlobalGameStats.GameMode.Historia;
            GameAssets.Level1.Data.m_tiempo = 1f;
            Start(GameAssets.LevelSceneName);
            Assert.True(EngineLoop.RunUntil(() => Active == "GameOver", 15f));
            EngineLoop.Run(2f);
            Press("Confirm");
            // A PlayableDirector appearing shows the level came back through its cut-scene rather
            // than straight into the level scene.
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<UnityEngine.Playables.PlayableDirector>() != null, 10f));
        }

        /// <summary>Story: No saves a halfway run with two credits; the countdown running out saves one
        /// credit fewer; arcade without credits skips the dialog. Each ends in the menu.</summary>
        [Theory]
        [InlineData("No", 2)]
        [InlineData("Countdown", 0)]
        [InlineData("NoCredits", 1)]
        public void NotContinuingSavesTheRunAndReturnsToTheMenu(string way, int savedCredits)
        {
            // Only NoCredits runs in arcade with 0 credits; the other two ways run in story mode
            // with 2.
            GameAssets.GameStats.m_currentGameMode = way == "NoCredits" ? GlobalGameStats.GameMode.Arcade : GlobalGameStats.GameMode.Historia;
            GameAssets.Level.Credits.Value = way == "NoCredits" ? 0 : 2;
            Start("GameOver");
            EngineLoop.Run(1f);
            GameObject dialog = UnityEngine.Object.FindObjectOfType<ContinueGameOverDialog>()?.gameObject;
            // After 1 s the dialog must exist in both story cases and be absent in arcade without
            // credits.
            Assert.Equal(way != "NoCredits", dialog != null);
            // Only No answers the dialog, with Right then Confirm; Countdown waits for its timer,
            // which the 25 s limit below allows for.
            if (way == "No")
            {
                Press("Right");
                Press("Confirm");
            }

            Assert.True(EngineLoop.RunUntil(() => Active == "MainMenu", 25f));
            Assert.Equal(new[] { "GameOver", "Loading", "MainMenu" }, m_scenes);
            Assert.Equal(savedCredits, GameAssets.MatchGameSaveData.m_credits);
            // The && reads the file only when it exists; without credits, neither a save nor the
            // halfway flag is expected.
            Assert.Equal(way != "NoCredits", File.Exists(Path.Combine(m_data, "SaveData", "ZPIW_SavedData.dat")) && Saved().Contains("\"m_existsHalfwayMatchGame\":true"));
        }

        [Fact]
        public void CreditsRollToTheirEndAndConfirmGoesBackToTheMenu()
        {
            GameAssets.GameStats.m_currentGameMode = GlobalGameStats.GameMode.Historia;
            // The halfway flag starts true so that its clearing by the credits can be seen, first
            // in memory and then in the save.
            GameAssets.MatchGameSaveData.m_existsHalfwayMatchGame = true;
            Start(GameAssets.CreditsSceneName);
            EngineLoop.Run(0.1f);
            CreditsManager credits = UnityEngine.Object.FindObjectOfType<CreditsManager>();

            // The roll is done once the continue text is fully opaque; the staff roll must then
            // sit at its target height to 3 decimal places.
            Assert.True(EngineLoop.RunUntil(() => credits.m_continueText.color.a >= 1f, 30f));
            Assert.Equal(credits.m_staffRollHeightTarget, credits.m_staffRollText.rectTransform.anchoredPosition.y, 3);
            Assert.False(GameAssets.MatchGameSaveData.m_existsHalfwayMatchGame);
            Press("Confirm");
            Assert.True(EngineLoop.RunUntil(() => Active == "MainMenu", 10f));

            Assert.Equal(new[] { GameAssets.CreditsSceneName, "Loading", "MainMenu" }, m_scenes);
            Assert.Contains("\"m_existsHalfwayMatchGame\":false", Saved());
        }

        /// <summary>Arcade credits keep the run's score as the best of its kind only when it beats it.</summary>
        [Theory]
        [InlineData(false, 500, 300)]
        [InlineData(true, 300, 500)]
        public void ArcadeCreditsKeepTheBetterScoreOfTheirMode(bool coop, float solo, float together)
        {
            // Both bests start at 300 and the run scores 500, so the mode's best rises to 500 and
            // the other stays at 300. For example, coop false gives 500 solo and 300 together.
            GameAssets.GameStats.m_currentGameMode = GlobalGameStats.GameMode.Arcade;
            GameAssets.InMultiplayerMode.Value = coop;
            GameAssets.MatchGameMaxIndividualScore.Value = 300;
            GameAssets.MatchGameMaxCoopScore.Value = 300;
            GameAssets.MatchGameCurrentScore.Value = 500;
            Start(GameAssets.CreditsSceneName);
            EngineLoop.Run(0.1f);

            Assert.Equal(solo, GameAssets.MatchGameMaxIndividualScore.Value);
            Assert.Equal(together, GameAssets.MatchGameMaxCoopScore.Value);
        }
    }
}
