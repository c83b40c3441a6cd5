// J14, J19, J22: what the level scene holds besides the managers, played through the scene and the
// player's input: the cameras the results leave, the scenery and the HUD.
using System.Collections.Generic;
using Example;
using UnityEngine;
using Velberen.ZPIW;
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

        /// <summary>The barrel's blast kills the first wave and lays open the crates it shielded; the
        /// balloon sways in the wind, then goes, dropping its pack's item.</summary>
        [Fact]
        public void TheBarrelBlowsUpTheWaveAndOpensItsCratesAndTheBalloonDropsItsItem()
        {
            Program.Start("Level2");
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length == 2, 6f));
            GameObject balloon = GameObject.Find("Globo");
            Assert.NotEqual(Quaternion.identity, balloon.transform.localRotation);
            DestructibleElement crate = GameObject.Find("CajaTrasBarril1").GetComponent<DestructibleElement>();
            Assert.True(crate.m_parameters.m_indestructible);
            EngineLoop.Run(1f);

            Object.FindObjectOfType<ExplosionBarrel>().TakeDamage(DamageType.Normal, 5);
            Assert.All(Object.FindObjectsOfType<Enemy>(), e => Assert.True(e.m_haveBeginDie));
            EngineLoop.Run(0.1f);
            Assert.False(crate.m_parameters.m_indestructible);
            Assert.True(EngineLoop.RunUntil(() => !balloon.activeSelf, 8f));
            Assert.NotNull(Object.FindObjectOfType<AmmoItem>());
        }
    }
}
