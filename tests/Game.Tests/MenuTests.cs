// The menus and the menu framework (UIMainController, UIDialogLayerController, UINavigationScreen,
// AUIOption): through the example's menu scenes and scripted input, as the program runs them.
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every test class shares the xUnit "Engine" collection, so xUnit runs these tests one at a
    /// time and never in parallel. This matters because they all drive one engine loop and one
    /// input layer. Each test's constructor, from EngineTest, resets the loop and gives the save
    /// file a new folder.
    /// </summary>
    [Collection("Engine")]
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Holds the action down for exactly one frame so the menu sees a press, then releases it.
        /// It then runs 0.3 s so screen transitions finish before anything else happens, which lets
        /// scripted sequences count on each press landing before the next one.
        /// </summary>
        private static void Press(string action, int player = 0)
        {
            ReInput.StandInPress(player, action);
            EngineLoop.Frame();
            ReInput.StandInRelease(player, action);
            EngineLoop.Run(0.3f);
        }

        /// <summary>
        /// Presses each action in order for player 0, each followed by its own 0.3 s wait. For
        /// example, Press("Down", "Confirm") moves the focus one option down, then confirms it.
        /// Press("Confirm", 1) does not come here: the 1 is an int, so C# picks the (string, int)
        /// overload and the press goes to the player with index 1.
        /// </summary>
        private static void Press(params string[] actions)
        {
            foreach (string action in actions)
            {
                Press(action);
            }
        }

        /// <summary>
        /// Looks the screen up by id on the first UIMainController found in the scene. If no
        /// controller exists yet, the call on null throws a NullReferenceException, so callers wait
        /// for the menu scene first.
        /// </summary>
        private static AUIScreenController<IScreenProperties> Screen(string id)
        {
            return UnityEngine.Object.FindObjectOfType<UIMainController>().GetScreen(id);
        }

        /// <summary>
        /// Reads the screen's own active flag, activeSelf, rather than activeInHierarchy, so an
        /// inactive parent would not make this false.
        /// </summary>
        private static bool Shown(string id)
        {
            return Screen(id).gameObject.activeSelf;
        }

        private static bool IsScene(string name)
        {
            return SceneManager.GetActiveScene().name == name;
        }

        /// <summary>Starts at the logos (or the menu) and presses a button on the title to reach the main dialog.</summary>
        private static void ToMainDialog(string firstScene = "MainMenu")
        {
            // The default start is MainMenu itself; passing "Logos" plays the whole boot sequence,
            // which is why the wait below allows up to 15 s.
            Program.Start(firstScene);
            Assert.True(EngineLoop.RunUntil(() => IsScene("MainMenu"), 15f));
            // Waits half a second before pressing so the title is ready to take the press.
            EngineLoop.Run(0.5f);
            // The title moves on at any button; Back is used here, while
            // TitleWaitsForAButtonThenExitQuits uses Start.
            Press("Back");
            Assert.True(EngineLoop.RunUntil(() => Shown("MainDialog"), 1.5f));
        }

        /// <summary>A two-player arcade run with no second pad: player 1 takes Momotaro's first suit and the game waits.</summary>
        private static void ToWaitForTheSecondPad()
        {
            ToMainDialog();
            // Marks the player with index 1 as not playing, so the arcade flow finds no second pad
            // and stops at the wait dialog.
            ReInput.players.GetPlayer(1).isPlaying = false;
            // Down and Confirm open ArcadeDialog, as ConfirmRunsOnlyTheFocusedOptionsSelect shows.
            // The rest of the presses pick two players and Momotaro's first suit for player 1.
            Press("Down", "Confirm", "Confirm", "Down", "Confirm", "Confirm", "Confirm");
            Assert.True(Shown("WaitToSecondPlayerDialog"));
        }

        private string SavedJson()
        {
            // File.ReadAllText throws if nothing has been saved yet, so callers read this only
            // after the menu has written the file into the test's own folder.
            return File.ReadAllText(Path.Combine(m_data, "SaveData", "ZPIW_SavedData.dat"));
        }

        [Fact]
        public void DialogLayerShowsOneDialogHidingTheOtherAndGoesBack()
        {
            Program.Start("MainMenu");
            // A single frame is enough here, because the test calls the manager's ShowScreen
            // directly instead of going through the title.
            EngineLoop.Frame();
            MainMenuManager manager = UnityEngine.Object.FindObjectOfType<MainMenuManager>();

            manager.ShowScreen("MainDialog");
            // Showing a second dialog on the layer hides the first one, and the title dialog stays
            // hidden too.
            manager.ShowScreen("AjustesDialog");
            Assert.True(Shown("AjustesDialog"));
            Assert.False(Shown("MainDialog"));
            Assert.False(Shown("BienvenidaDialog"));

            // Going back restores the dialog that was shown just before, and hides the current
            // one.
            manager.ShowPreviousDialogScreen();
            Assert.True(Shown("MainDialog"));
            Assert.False(Shown("AjustesDialog"));
        }

        [Fact]
        public void ConfirmRunsOnlyTheFocusedOptionsSelect()
        {
            ToMainDialog();
            // Focus starts on "Historia"; one Down moves it to "Arcade".
            Press("Down");

            Press("Confirm");

            // "Arcade" (focused) opened its dialog; "Historia" above it did not start a story run.
            Assert.True(Shown("ArcadeDialog"));
            Assert.False(Shown("MainDialog"));
            // A story run would have set player 1's character, as
            // NewStoryRunIsSavedAndLoadsTheLevelThroughLoading asserts, so null shows that only
            // the focused option ran.
            Assert.Null(GameAssets.GameStats.m_player1Character);
        }

        [Fact]
        public void TitleWaitsForAButtonThenExitQuits()
        {
            Program.Start("MainMenu");
            // Three seconds pass with no input, and the title is still up.
            EngineLoop.Run(3f);
            Assert.True(Shown("BienvenidaDialog"));
            Assert.False(Shown("MainDialog"));

            Press("Start");
            Assert.True(EngineLoop.RunUntil(() => Shown("MainDialog"), 1.5f));
            Assert.False(Shown("BienvenidaDialog"));

            // Four Downs from the first option reach the fifth, exit; confirming it asks the
            // engine loop to quit.
            Press("Down", "Down", "Down", "Down", "Confirm");
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void NewStoryRunIsSavedAndLoadsTheLevelThroughLoading()
        {
            ToMainDialog("Logos");
            // The focused first option is "Historia", so Confirm starts a new story run.
            Press("Confirm");
            Assert.True(EngineLoop.RunUntil(() => IsScene("Loading"), 2f));

            Assert.Equal(GlobalGameStats.GameMode.Historia, GameAssets.GameStats.m_currentGameMode);
            Assert.Same(GameAssets.Player1Character, GameAssets.GameStats.m_player1Character);
            // A new run starts player 1 with two lives and the level with two credits.
            Assert.Equal(2, GameAssets.Players[0].Lives.Value);
            Assert.Equal(2, GameAssets.Level.Credits.Value);
            // The save file already marks a run in progress once the new run has started.
            Assert.Contains("\"m_existsHalfwayMatchGame\":true", SavedJson());
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<UnityEngine.Playables.PlayableDirector>() != null, 1f));
        }

        [Fact]
        public void SavedStoryRunIsOfferedAndResumedWithTwoLivesAtLeast()
        {
            // Edits the save asset before the program boots, so the file written below holds a
            // story run in progress at level 1.
            MatchGameSaveData save = GameAssets.MatchGameSaveData;
            save.m_existsHalfwayMatchGame = true;
            save.m_levelId = 1;
            // Zero lives are saved so the resume can be seen to raise them to two.
            save.m_lives = 0;
            save.m_score = 1234;
            // File.WriteAllText does not create folders, so SaveData is made first.
            Directory.CreateDirectory(Path.Combine(m_data, "SaveData"));
            // Writes the file in the same JSON shape the game reads, by serialising DataToSave
            // built from the persistent data.
            File.WriteAllText(Path.Combine(m_data, "SaveData", "ZPIW_SavedData.dat"), JsonUtility.ToJson(new DataToSave(GameAssets.PersistentData)));
            // The engine is reset after writing; the file stays, since it lives in m_data, which
            // is deleted only in Dispose.
            EngineLoop.Reset();

            ToMainDialog("Logos");
            Press("Confirm");
            // With a saved run in place, Historia opens a confirm panel instead of starting a new
            // run straight away.
            Assert.True(Shown("ConfirmHistoriaPanel"));
            Assert.Equal("1 - The village", Screen("ConfirmHistoriaPanel").GetComponentInChildren<UnityEngine.UI.Text>().text);
            EngineLoop.Run(0.5f);
            Press("Confirm");
            Assert.True(EngineLoop.RunUntil(() => IsScene("Loading"), 3f));

            // The zero lives from the save come back as two, and the saved score 1234 carries
            // over.
            Assert.Equal(2, GameAssets.Players[0].Lives.Value);
            Assert.Equal(1234, GameAssets.MatchGameCurrentScore.Value);
        }

        [Fact]
        public void TwoPlayerArcadeWaitsForTheSecondPadThenBothChoose()
        {
            ToWaitForTheSecondPad();
            Assert.Same(GameAssets.Player1Character, GameAssets.GameStats.m_player1Character);

            // One pad alone is not enough: the dialog keeps waiting.
            ReInput.StandInConnectJoystick("Pad 1");
            EngineLoop.Run(0.2f);
            Assert.True(Shown("WaitToSecondPlayerDialog"));
            // The second pad ends the wait and opens player 2's character selection.
            ReInput.StandInConnectJoystick("Pad 2");
            EngineLoop.Run(0.2f);
            Assert.True(Shown("SelectCharacter2Dialog"));
            // Player index 1 is player 2; this first Confirm takes Momotaro.
            Press("Confirm", 1);
            // Player 1 took "Historia", so player 2's focus starts on the other suit.
            Press("Confirm", 1);
            Assert.True(EngineLoop.RunUntil(() => IsScene(GameAssets.LevelSceneName), 3f));

            Assert.Equal(GlobalGameStats.GameMode.Arcade, GameAssets.GameStats.m_currentGameMode);
            Assert.True(GameAssets.InMultiplayerMode.Value);
            // The second Confirm gave player 2 Momotaro's "Traje2" suit (index 1), while player
            // 1's "Historia" stays marked as chosen.
            Assert.Same(GameAssets.CharacterPrefab("Momotaro", "Traje2", 1), GameAssets.GameStats.m_player2Character);
            Assert.True(GameAssets.CharacterSuits[0].IsSuitChosen("Historia"));
        }

        [Fact]
        public void BackFromTheWaitForThePadReturnsThroughTheDialogLayer()
        {
            ToWaitForTheSecondPad();

            // Back leaves the wait and goes to player 1's selection, switching multiplayer mode
            // off.
            Press("Back");
            Assert.True(Shown("SelectCharacter1Dialog"));
            Assert.False(GameAssets.InMultiplayerMode.Value);
            // Back again, then Confirm, lands on the multiplayer-mode dialog and hides the
            // character selection.
            Press("Back", "Confirm");
            Assert.True(Shown("ChangeMultiplayerModeDialog"));
            Assert.False(Shown("SelectCharacter1Dialog"));
        }

        [Fact]
        public void LevelSelectionLoadsTheLevelAndTheMenuReopensOnIt()
        {
            ToMainDialog();
            // The same path as ToWaitForTheSecondPad, with a single player, ends on level
            // selection in arcade.
            Press("Down", "Confirm", "Down", "Confirm", "Confirm", "Confirm", "Confirm");
            Assert.True(Shown("SelectLevelDialog"));
            Assert.True(GameAssets.IsArcadeLevelSelection.Value);

            Press("Confirm");
            Assert.True(EngineLoop.RunUntil(() => IsScene(GameAssets.LevelSceneName), 4f));
            Assert.Equal(GlobalGameStats.GameMode.ArcadeByLevel, GameAssets.GameStats.m_currentGameMode);
            // Confirming the first level plays it in ArcadeByLevel mode and records level 1 as the
            // last one played.
            Assert.Equal(1, GameAssets.LevelsOrder.LastLevelPlayed);

            // Loading the menu scene directly, with no title in between, reopens level selection
            // instead of the title.
            SceneManager.LoadScene("MainMenu");
            EngineLoop.Run(0.2f);
            Assert.True(Shown("SelectLevelDialog"));
            Assert.False(Shown("BienvenidaDialog"));
        }

        [Fact]
        public void LockedCharactersAreSkippedAndTheChosenSuitPlaysTheLevel()
        {
            ToMainDialog();
            // These presses reach player 1's character selection with Momotaro focused.
            Press("Down", "Confirm", "Confirm", "Confirm");
            // Dorothy, Blancanieves and Alicia are locked: Right comes round to Momotaro again.
            Press("Right");
            // Checks the focus flag on the Momotaro option itself, found by its child name on the
            // selection screen.
            Assert.True(Screen("SelectCharacter1Dialog").transform.Find("Momotaro").GetComponent<SelectCharacterOption>().m_isFocused);
            // Confirm takes Momotaro, Down moves to his second suit, and Confirm plays with it.
            Press("Confirm", "Down", "Confirm");
            Assert.True(EngineLoop.RunUntil(() => IsScene(GameAssets.LevelSceneName), 3f));

            Assert.Same(GameAssets.Player1SecondSuit, GameAssets.GameStats.m_player1Character);
            Assert.True(GameAssets.CharacterSuits[0].IsSuitChosen("Traje2"));
            Assert.False(GameAssets.InMultiplayerMode.Value);
            // The spawned player is a clone of the prefab named after character, suit and player
            // number.
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("MomotaroTraje2Player1(Clone)") != null, 3f));
        }

        [Fact]
        public void DorothysPanelOffersHerUnlockedSuitAndNavigationPassesOverTheLockedOne()
        {
            // Unlocks Dorothy's (index 1) first suit only, so Right from Momotaro now stops on
            // her.
            GameAssets.CharacterSuits[1].UnlockSuit("Historia");
            ToMainDialog();
            // Right moves the focus to Dorothy, and Confirm opens her suit panel.
            Press("Down", "Confirm", "Confirm", "Confirm", "Right", "Confirm");
            Assert.True(Shown("Dorothy1SuitPanel"));

            // Her second suit is locked: Down does not rest on it, so Confirm takes the first.
            Press("Down", "Confirm");
            Assert.True(EngineLoop.RunUntil(() => IsScene(GameAssets.LevelSceneName), 3f));
            // The level runs with Dorothy's first suit, and her second is never marked chosen.
            Assert.Same(GameAssets.CharacterPrefab("Dorothy", "Historia", 0), GameAssets.GameStats.m_player1Character);
            Assert.False(GameAssets.CharacterSuits[1].IsSuitChosen("Traje2"));
        }

        [Fact]
        public void SuitsALevelUnlockedAreAnnouncedOnceAsTheMainDialogOpens()
        {
            // Plays a level, then pauses and backs out to the menu, so the suits it unlocked are
            // waiting to be announced.
            LevelTests.StartLevel();
            LevelTests.Hold("Pause", 0.05f);
            LevelTests.Hold("Back", 0.05f);
            Assert.True(EngineLoop.RunUntil(() => IsScene("MainMenu"), 4f));
            EngineLoop.Run(0.5f);
            Press("Back");
            // The announcement comes before the main dialog, and confirming it shows the main
            // dialog.
            Assert.True(EngineLoop.RunUntil(() => Shown("SuitsUnlockedAnnouncementPanel"), 1.5f));
            Press("Confirm");
            Assert.True(Shown("MainDialog"));

            // Starting the program again within the same test keeps the announced state, so this
            // second visit to the main dialog shows no panel.
            ToMainDialog();
            EngineLoop.Run(0.3f);
            Assert.False(Shown("SuitsUnlockedAnnouncementPanel"));
        }

        [Fact]
        public void SettingsChangedInTheMenuAreSavedOnLeaving()
        {
            ToMainDialog();
            // The fourth option from the top opens settings.
            Press("Down", "Down", "Down", "Confirm");
            // These presses change ambient volume, crosshair speed, simplified control, resolution
            // and display mode, then confirm.
            Press("Left", "Down", "Down", "Left", "Down", "Right", "Down", "Right", "Confirm");
            Assert.True(Shown("ConfirmResolutionDialog"));
            // Confirming the resolution keeps it; Back then leaves settings and writes the save
            // file.
            Press("Confirm", "Down", "Right", "Confirm", "Back");
            Assert.True(Shown("MainDialog"));

            // Parses the save as DataToSave so each field is checked by value instead of by text.
            DataToSave saved = JsonUtility.FromJson<DataToSave>(SavedJson());
            Assert.Equal(-5f, saved.m_currentAmbientColumeValue_, 3);
            Assert.Equal(0.9f, saved.m_crossHairSpeed_, 3);
            Assert.True(saved.m_simplifiedControlEnabled_);
            Assert.Equal(2560, saved.m_pcSettings.m_currentResolutionWidth);
            // Besides being saved, the new resolution and display mode are applied to the screen.
            Assert.Equal(1440, UnityEngine.Screen.height);
            // Display mode: from a full-screen window, Right skips the maximized window to a window.
            Assert.Equal((int)FullScreenMode.Windowed, saved.m_pcSettings.m_currentFullScreenMode);
            Assert.Equal(FullScreenMode.Windowed, UnityEngine.Screen.fullScreenMode);
            // The ambient volume reaches the mixer as well as the save file.
            Assert.Equal(-5f, GetMixer("Ambient"), 3);
        }

        [Fact]
        public void ControlTestOptionLoadsTheControlTestLevelThroughLoading()
        {
            ToMainDialog();
            Press("Down", "Down", "Down", "Confirm");
            // The seventh settings option is the control test.
            Press("Down", "Down", "Down", "Down", "Down", "Down", "Confirm");
            Assert.True(EngineLoop.RunUntil(() => IsScene("Loading"), 2f));
            Assert.True(EngineLoop.RunUntil(() => IsScene("PruebaControl"), 4f));

            Assert.Same(GameAssets.Player1Character, GameAssets.GameStats.m_player1Character);
            // The control test level gives player 1 unlimited heavy machine gun ammo.
            Assert.True(GameAssets.Players[0].HeavyMachinegunAmmo.Infinite);
            // The level's one spawner loops: its enemy comes back each time it is defeated.
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<Enemy>() != null, 3f));
            Assert.True(UnityEngine.Object.FindObjectOfType<Enemy>().m_loopingSpawner);
        }

        private static float GetMixer(string parameter)
        {
            // The bool GetFloat returns is dropped, so a parameter the mixer lacks is not reported
            // here.
            GameAssets.Mixer.GetFloat(parameter, out float value);
            return value;
        }

        [Fact]
        public void GalleryChangesTheShownSuitAndGoesBack()
        {
            ToMainDialog();
            // The third option from the top opens the gallery.
            Press("Down", "Down", "Confirm");
            Assert.True(Shown("GaleriaDialog"));
            // Gallery models are named character_suit; only the shown suit is in the scene.
            Assert.NotNull(GameObject.Find("Momotaro_Historia"));

            // Confirm swaps the shown suit, removing the first model and adding the second.
            Press("Confirm");
            Assert.Null(GameObject.Find("Momotaro_Historia"));
            Assert.NotNull(GameObject.Find("Momotaro_Traje2"));
            // The other characters are locked: Momotaro stays.
            Press("GalleryChangeCharacter_R");
            Assert.NotNull(GameObject.Find("Momotaro_Traje2"));

            // Leaving the gallery removes its model.
            Press("Back");
            Assert.True(Shown("MainDialog"));
            Assert.Null(GameObject.Find("Momotaro_Traje2"));
        }

        [Fact]
        public void GalleryZoomsAndTurnsWhileTheirActionsAreHeld()
        {
            ToMainDialog();
            Press("Down", "Down", "Confirm");
            // Waits for the gallery to open before reading the camera and model starting points.
            EngineLoop.Run(0.6f);
            Transform camera = GameObject.Find("GalleryCamera").transform;
            Transform model = GameObject.Find("Momotaro_Historia").transform;
            float z = camera.position.z;
            Quaternion facing = model.rotation;

            ReInput.StandInPress(0, "ZoomIn");
            ReInput.StandInPress(0, "RotateCharacterLeft");
            EngineLoop.Run(0.5f);
            ReInput.StandInRelease(0, "ZoomIn");
            ReInput.StandInRelease(0, "RotateCharacterLeft");
            // The extra 0.2 s after release checks that movement stops. At 2 units a second, half
            // a second gives 1.0; drifting on for the 0.2 s would give 1.4, outside the range.
            // Likewise turning gives 45 degrees, and 63 if it went on.
            EngineLoop.Run(0.2f);

            // 2 units and 90 degrees a second, for half a second.
            Assert.InRange(camera.position.z - z, 0.9f, 1.1f);
            Assert.InRange(Quaternion.Angle(facing, model.rotation), 40f, 50f);
        }

        [Fact]
        public void GalleryPointerButtonsChangeTheCharacterZoomAndSetTheViewBack()
        {
            // Unlocks Dorothy so that ChangeCharacterRight has a character to move to.
            GameAssets.CharacterSuits[1].UnlockSuit("Historia");
            ToMainDialog();
            Press("Down", "Down", "Confirm");
            EngineLoop.Run(0.6f);
            Transform camera = GameObject.Find("GalleryCamera").transform;
            float z = camera.position.z;

            // A 0.5 s hold zooms about one unit, as with the held ZoomIn action.
            Tap("ZoomIn", 0.5f);
            Assert.InRange(camera.position.z - z, 0.9f, 1.1f);
            // SetToOrigin then needs half a second to bring the camera back to its starting z.
            Tap("SetToOrigin", 0.1f);
            EngineLoop.Run(0.5f);
            Assert.Equal(z, camera.position.z, 3);
            Tap("ChangeCharacterRight", 0.1f);
            Assert.NotNull(GameObject.Find("Dorothy_Historia"));
        }

        /// <summary>A pointer held on a gallery button for that long, then lifted.</summary>
        private static void Tap(string button, float hold)
        {
            // Finds the button by its child name under the gallery screen.
            AUIOption option = Screen("GaleriaDialog").transform.Find(button).GetComponent<AUIOption>();
            option.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
            EngineLoop.Run(hold);
            option.OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
            // The short run after release lets the option act on the lift before the caller
            // checks.
            EngineLoop.Run(0.1f);
        }

        [Fact]
        public void CinematicViewerPlaysTheChosenCutSceneAndComesBack()
        {
            List<string> scenes = new List<string>();
            // Records each scene load in order, so the route through loading can be checked at the
            // end.
            SceneManager.sceneLoaded += (scene, mode) => scenes.Add(scene.name);
            Program.Start(Scenes.CinematicViewerLogos);
            Assert.True(EngineLoop.RunUntil(() => IsScene("CinematicViewer"), 10f));
            EngineLoop.Run(0.5f);

            Press("Confirm");
            // Confirm plays the first cut scene listed, which appears as a clone of its prefab.
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find(GameAssets.LevelCutSceneNames[0] + "(Clone)") != null, 3f));
            EngineLoop.Run(1f);
            // A second Confirm leaves the cut scene, and the viewer comes back through its own
            // loading scene.
            Press("Confirm");
            // The wait needs more than three loads, so the first time the viewer is reached does
            // not count.
            Assert.True(EngineLoop.RunUntil(() => IsScene("CinematicViewer") && scenes.Count > 3, 4f));

            Assert.Equal(new[] { Scenes.CinematicViewerLogos, "CinematicViewer", "CinematicViewerLoading", "CinematicViewer" }, scenes);
        }
    }
}
