// Aim and shoot, break free: the player's fire rate and grab, in the example's first level.
using System.Collections.Generic;
using System.Linq;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using Velberen.ZPIW.Entities;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class PlayerTests : EngineTest
    {
        /// <summary>Taps player 1's Shoot every tenth of a second until the grab is broken; gives the number of taps.</summary>
        internal static int BreakFree()
        {
            int presses = 0;
            while (GameAssets.Players[0].IsCaught.Value && presses < 20)
            {
                LevelTests.Hold("Shoot", 0.05f);
                presses++;
            }
            return presses;
        }

        [Fact]
        public void TheMachinegunFiresAtItsRateNotEveryFrame()
        {
            LevelTests.StartLevel();
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Enemy>().Any(e => !e.m_isInmune), 2f));
            Enemy enemy = Object.FindObjectOfType<Enemy>();
            EnemyCollisionVolume volume = enemy.m_colliders[0].GetComponent<EnemyCollisionVolume>();

            // Ten shots a second: a hold of 0.15 s fires twice at the enemy's three points of energy.
            LevelTests.Hold("Shoot", 0.15f);

            Assert.Equal(1, volume.m_zone.m_energy);
            Assert.False(enemy.m_haveBeginDie);
        }

        [Fact]
        public void BreakingAGrabTakesSeveralShootPresses()
        {
            LevelTests.StartLevel();
            Assert.True(EngineLoop.RunUntil(() => GameAssets.Players[0].IsCaught.Value, 20f));

            // The grab's 30 frames are half a second before a press counts.
            Assert.InRange(BreakFree(), 5, 7);
        }

        [Fact]
        public void ShootHeldWhileTheLevelReloadsReachesTheNewPlayersStartedWeapon()
        {
            LevelTests.StartLevel();
            List<LogType> log = new List<LogType>();
            Application.logMessageReceived += (text, stack, type) => log.Add(type);
            ReInput.StandInPress(0, "Shoot");
            SceneManager.LoadScene(GameAssets.LevelSceneName);
            EngineLoop.Run(0.2f);
            ReInput.StandInRelease(0, "Shoot");

            Assert.DoesNotContain(LogType.Exception, log);
        }
    }
}
