// Boot, the loading scene and story cut-scenes: through the example's scenes, as the program runs them.
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velberen.ZPIW.Data;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shared "Engine" xUnit collection runs these classes one at a time, since they all drive
    /// the same static scene, loop and GameAssets state.
    /// </summary>
    [Collection("Engine")]
    public class BootTests : EngineTest
    {
        /// <summary>
        /// Holds scene names in load order as Record sees them. m_sceneTimes holds each load's real
        /// time at the same index, so the difference between neighbours gives a scene's stay.
        /// </summary>
        private readonly List<string> m_scenes = new List<string>();
        private readonly List<float> m_sceneTimes = new List<float>();

        /// <summary>Boots to the main menu, starts story mode as HistoriaOption does and runs until the level's cut-scene plays.</summary>
        internal static PlayableDirector StartStoryCutScene()
        {
            Program.Start("Logos");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 15f));
            // Mode and next level are set by hand before the Loading scene, in place of the menu
            // option, so Loading takes level 1 and its first cut-scene.
            GameAssets.GameStats.m_currentGameMode = GlobalGameStats.GameMode.Historia;
            GameAssets.LevelsOrder.NextLevelToLoad = 1;
            SceneManager.LoadScene("Loading");
            // Unity names instantiated prefab copies with a "(Clone)" suffix, so the cut-scene is
            // found by its name from LevelCutSceneNames plus that suffix.
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find(GameAssets.LevelCutSceneNames[0] + "(Clone)") != null, 1f));
            PlayableDirector director = GameObject.Find(GameAssets.LevelCutSceneNames[0] + "(Clone)").GetComponent<PlayableDirector>();
            Assert.True(EngineLoop.RunUntil(() => director.state == PlayState.Playing, 1f));
            return director;
        }

        internal static Text CutSceneText()
        {
            return GameObject.Find("Texto").GetComponent<Text>();
        }

        /// <summary>
        /// Must be called before Program.Start, since the boot test expects the first scene, Logos,
        /// at the head of the list.
        /// </summary>
        private void Record()
        {
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                m_scenes.Add(scene.name);
                m_sceneTimes.Add(Time.realtimeSinceStartup);
            };
        }

        [Fact]
        public void BootReadsTheSaveAndReachesTheMainMenuThroughLoading()
        {
            // The volume is written into the save file below, and the reset and boot are then
            // expected to bring -12 back from it.
            GameAssets.AmbientVolume.Value = -12f;
            Directory.CreateDirectory(Path.Combine(m_data, "SaveData"));
            File.WriteAllText(Path.Combine(m_data, "SaveData", "ZPIW_SavedData.dat"), JsonUtility.ToJson(new DataToSave(GameAssets.PersistentData)));
            EngineLoop.Reset();
            Record();

            Program.Start("Logos");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 15f));

            Assert.Equal(new[] { "Logos", "Loading", "MainMenu" }, m_scenes);
            Assert.Equal(-12f, GameAssets.AmbientVolume.Value);
            Assert.NotNull(GameAssets.LoadedBundles.GetBundle(GameAssets.CutSceneBundleName));
            // Entry 0 was loaded, so the level comes next.
            Assert.Equal(1, GameAssets.LevelsOrder.NextLevelToLoad);
            // The logos wait 2 s + 4 s + a 0.3 s fade to black; the loading text then fades out for 1 s.
            Assert.InRange(m_sceneTimes[1] - m_sceneTimes[0], 6.3f, 6.45f);
            // Both ranges allow 0.15 s over the nominal wait for frame steps.
            Assert.InRange(m_sceneTimes[2] - m_sceneTimes[1], 1f, 1.15f);
        }

        [Fact]
        public void StoryCutScenePlaysAndConfirmSkipsItToTheLevel()
        {
            PlayableDirector director = StartStoryCutScene();
            float started = Time.realtimeSinceStartup;
            // Duration is read before the skip so the elapsed time can be compared with the full
            // cut-scene length.
            double length = director.duration;

            Assert.True(EngineLoop.RunUntil(() => CutSceneText().text.Length > 0, 3f));
            Assert.NotNull(GameObject.Find("Imagen"));
            // Confirm is held for exactly one frame for player 0, a full press and release.
            ReInput.StandInPress(0, "Confirm");
            EngineLoop.Frame();
            ReInput.StandInRelease(0, "Confirm");

            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == GameAssets.LevelSceneName, 4f));
            // Reaching the level in less real time than the director's duration shows the skip cut
            // the cut-scene short.
            Assert.True(Time.realtimeSinceStartup - started < length);
        }

        [Fact]
        public void StoryCutSceneLeftToItsEndAlsoLeadsToTheLevel()
        {
            PlayableDirector director = StartStoryCutScene();
            float started = Time.realtimeSinceStartup;
            double length = director.duration;

            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == GameAssets.LevelSceneName, 15f));
            // Here the elapsed time exceeds the duration, so the level follows the cut-scene's
            // natural end.
            Assert.True(Time.realtimeSinceStartup - started > length);
        }

        [Fact]
        public void StoryCutScenePlaysEachObjectAffectorTrackOnItsPictures()
        {
            PlayableDirector director = StartStoryCutScene();
            Transform canvas = GameObject.FindGameObjectWithTag("CinematicaCanvas").transform;
            Transform zombie = canvas.Find("Zombi");
            GameObject picture = canvas.Find("Imagen").gameObject;
            // At waits until the director's clock reaches the given time, failing after 10 s; each
            // check below reads the tracks' effects at that moment.
            void At(double time) => Assert.True(EngineLoop.RunUntil(() => director.time >= time, 10f));

            At(2.3);
            Assert.True(zombie.gameObject.activeSelf);
            Assert.InRange(zombie.GetChild(0).GetComponent<SpriteRenderer>().color.a, 0.2f, 0.9f);
            Assert.Equal(-1f, zombie.localPosition.z);
            At(3.1);
            Assert.InRange(zombie.localPosition.y, 0.1f, 0.5f);
            Assert.NotEqual(Vector3.zero, picture.transform.localPosition);
            At(4.9);
            Assert.True(zombie.localScale.x > 1.05f && zombie.localEulerAngles.z > 5f);
            At(5.6);
            // localEulerAngles reports 0 to 360 degrees, so a value above 300 means the zombie now
            // leans the other way, by less than 60 degrees.
            Assert.True(zombie.localEulerAngles.z > 300f);
            At(6.05);
            Assert.False(picture.activeSelf);
            At(7.2);
            // By 7.2 the zombie is hidden, and the picture, hidden at 6.05, is shown again before
            // its last hide at 7.6.
            Assert.False(zombie.gameObject.activeSelf);
            Assert.True(picture.activeSelf);
            At(7.6);
            Assert.False(picture.activeSelf);
        }
    }
}
