// Save and load: PersistentDataManager writes GlobalPersistentData as JSON under persistentDataPath/SaveData.
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The same xUnit "Engine" collection keeps these tests from running alongside the other engine
    /// tests.
    /// </summary>
    [Collection("Engine")]
    public class SaveTests : EngineTest
    {
        /// <summary>The first scene's PersistentDataManager, started.</summary>
        private static PersistentDataManager Boot()
        {
            // Starts at "Logos" and runs one frame so the first scene's PersistentDataManager
            // exists before its Instance is read.
            Program.Start("Logos");
            EngineLoop.Frame();
            return PersistentDataManager.Instance;
        }

        [Fact]
        public void SavedDataLoadsBackIntoFreshObjects()
        {
            PersistentDataManager manager = Boot();
            GameAssets.AmbientVolume.Value = -20f;
            GameAssets.SfxVolume.Value = -6f;
            GameAssets.LevelsUnlocked.TryUnlockLevel(2);
            GameAssets.Level1Statistics.m_maxCombo.Value = 42;
            GameAssets.Level1Statistics.m_dorothy.Value = true;
            GameAssets.CharacterSuits[1].UnlockSuit("Traje2");
            // The save writes every value set above into one JSON file under the test's folder.
            manager.SaveData();

            string json = File.ReadAllText(Path.Combine(m_data, "SaveData", "ZPIW_SavedData.dat"));
            Assert.Contains("\"m_currentAmbientColumeValue_\":-20", json);

            // The engine is reset between save and load, so the values checked next have to come
            // back from the file.
            EngineLoop.Reset();
            Boot().LoadData();
            Assert.Equal(-20f, GameAssets.AmbientVolume.Value);
            Assert.Equal(-6f, GameAssets.SfxVolume.Value);
            Assert.True(GameAssets.LevelsUnlocked.GetLevelUnlockState(2));
            Assert.Equal(42, GameAssets.Level1Statistics.m_maxCombo.Value);
            Assert.True(GameAssets.Level1Statistics.m_dorothy.Value);
            Assert.True(GameAssets.CharacterSuits[1].IsSuitUnlocked("Traje2"));
            // Only the suit that was unlocked loads as unlocked; Dorothy's first suit stays
            // locked.
            Assert.False(GameAssets.CharacterSuits[1].IsSuitUnlocked("Historia"));
        }

        [Fact]
        public void LoadWithoutASaveFileKeepsTheValues()
        {
            PersistentDataManager manager = Boot();
            GameAssets.AmbientVolume.Value = -5f;
            GameAssets.LevelsUnlocked.TryUnlockLevel(2);

            // With no file in the fresh folder, loading leaves the values set before it.
            manager.LoadData();

            Assert.Equal(-5f, GameAssets.AmbientVolume.Value);
            Assert.True(GameAssets.LevelsUnlocked.GetLevelUnlockState(2));
            // Loading does not create a save file.
            Assert.False(File.Exists(Path.Combine(m_data, "SaveData", "ZPIW_SavedData.dat")));
        }
    }
}
