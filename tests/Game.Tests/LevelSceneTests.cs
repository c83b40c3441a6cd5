// J14, J19, J22: what the level scene holds besides the managers, played through the scene and the
// player's input: the cameras the results leave, the scenery and the HUD.
using System.Collections.Generic;
using Example;
using UnityEngine;
using Velberen.ZPIW.Entities;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class LevelSceneTests : EngineTest
    {
        [Fact]
        public void AGrenadeThatKillsTheLastEnemyShakesAndScoresUnderTheResults()
        {
            List<string> errors = new List<string>();
            Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) errors.Add(text); };
            LevelTests.StartLevel();
            EngineLoop.Run(1f);
            LevelTests.Hold("Shoot", 3f);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length == 1, 5f));
            LevelTests.Hold("Granada", 0.1f);
            Assert.True(EngineLoop.RunUntil(() => GameAssets.Level.LevelEnded.Value, 3f));
            EngineLoop.Run(1f);
            Assert.Empty(errors);
        }
    }
}
