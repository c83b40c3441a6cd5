// Enemy waves: the first level's spawner, the common enemy's grab state, its attack and death,
// the damage path through its collision volume, and Level10's suicide runners exploding on the player.
using System;
using System.Linq;
using Example;
using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.ZPIW;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using PelvaNix.Managers;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class EnemyTests
    {
        public EnemyTests()
        {
            EngineLoop.Reset();
        }

        private static Enemy[] Enemies()
        {
            return UnityEngine.Object.FindObjectsOfType<Enemy>();
        }

        [Fact]
        public void WavesSpawnOnTimeAndTheEnemyWalksUpGrabsAndDies()
        {
            LevelTests.StartLevel();
            EnemySpawner spawner = LevelManager.Instance.GetComponent<EnemySpawner>();
            Assert.Empty(Enemies());
            Assert.True(EngineLoop.RunUntil(() => Enemies().Length == 1, 1.5f));
            Enemy enemy = Enemies()[0];
            Assert.Equal(new Vector3(0f, 0f, 14f), enemy.m_initialPosition);
            EngineLoop.Run(1f);
            Assert.True(enemy.m_isPursuingPlayer);
            Assert.InRange(enemy.transform.position.z, 12f, 13.5f);

            Assert.True(EngineLoop.RunUntil(() => enemy.m_isAgarrando, 15f));
            Assert.True(GameAssets.Players[0].IsCaught.Value);

            // Breaking free ends in the player's melee blow, which kills the captor.
            PlayerTests.BreakFree();
            Assert.True(enemy.m_haveBeginDie);
            Assert.Equal(1f, GameAssets.Level.CleanUpScore.Value);
            Assert.True(EngineLoop.RunUntil(() => enemy == null, 3f));
            Assert.DoesNotContain(enemy, spawner.m_currentEnemies);
            Assert.True(EngineLoop.RunUntil(() => Enemies().Length == 1, 1.5f));
        }

        [Fact]
        public void MeleeEnemyStartsRunningWithItsRunningDust()
        {
            LevelTests.StartLevel();
            Assert.True(EngineLoop.RunUntil(() => Enemies().Length == 1 && Enemies()[0].m_isPursuingPlayer, 2f));
            Enemy enemy = Enemies()[0];
            enemy.m_currentBehaviour.m_particlesWhileRunning = new GameObject("RunningDust");
            enemy.m_currentBehaviour.m_distanciaParaEmpezarACorrer = 100f;
            enemy.m_currentBehaviour.m_distanciaParaAtacar = 0.5f;
            enemy.m_currentState = ScriptableObject.CreateInstance<CuerpoACuerpoEnemyState>();
            enemy.m_currentState.InitializeState(enemy);

            Assert.True(EngineLoop.RunUntil(() => enemy.m_currentRunningParticles != null, 0.5f));
        }

        [Fact]
        public void ALoopingSpawnersDeathLeavesTheLevelGoingWhenNoCleanUpIsCounted()
        {
            SpawnerInstance first = GameAssets.Level1.Enemies.m_groups[0].m_spawners[0];
            LevelData data = GameAssets.Level1.Data;
            (float restart, float target) = (first.m_tiempoParaVolverAEmpezar, data.m_objetivoDePuntuacionDeDestruccion);
            (first.m_tiempoParaVolverAEmpezar, data.m_objetivoDePuntuacionDeDestruccion) = (0.5f, 0f);
            try
            {
                // In arcade, where the first enemy does not hold spawning back as the story's tutorial does.
                LevelTests.StartLevel(GlobalGameStats.GameMode.ArcadeByLevel);
                Assert.True(EngineLoop.RunUntil(() => Enemies().Length == 1, 1.5f));
                Enemy enemy = Enemies()[0];
                enemy.BeginDie("Die");
                Assert.True(EngineLoop.RunUntil(() => enemy == null, 3f));
                Assert.False(GameAssets.Level.LevelEnded.Value);
                Assert.True(EngineLoop.RunUntil(() => Enemies().Length == 1, 1.5f));
            }
            finally
            {
                (first.m_tiempoParaVolverAEmpezar, data.m_objetivoDePuntuacionDeDestruccion) = (restart, target);
            }
        }

        [Fact]
        public void Level10sSuicideRunnersComeLastExplodeOnThePlayerAndTheLevelEnds()
        {
            Program.Start("Level10");
            // The first three waves fall as soon as they can be hurt.
            Assert.True(EngineLoop.RunUntil(() =>
            {
                foreach (Enemy e in Enemies().Where(e => !e.m_isInmune && !e.name.StartsWith("ZombieSuicida")))
                {
                    e.BeginDie("Die");
                }
                return Enemies().Any(e => e.m_currentState is SuicideEnemyState);
            }, 20f));
            PlayerHealthManager health = LevelTests.Player1.GetComponent<PlayerHealthManager>();
            int lives = health.m_playerCurrentHealth.Value;

            Assert.True(EngineLoop.RunUntil(() => GameAssets.Level.LevelEnded.Value, 10f));
            Assert.True(health.m_playerCurrentHealth.Value < lives);
        }

        [Fact]
        public void FireDamageOnTheCollisionVolumeLowersTheEnemysHealthAndBurnsIt()
        {
            LevelTests.StartLevel();
            Assert.True(EngineLoop.RunUntil(() => Enemies().Length == 1 && !Enemies()[0].m_isInmune, 2f));
            Enemy enemy = Enemies()[0];
            EnemyCollisionVolume volume = enemy.m_colliders[0].GetComponent<EnemyCollisionVolume>();

            ((IDamageable)volume).TakeDamage(DamageType.Fire, 1);

            Assert.Equal(2, volume.m_zone.m_energy);
            Assert.True(enemy.m_isBurning);
            Assert.True(EngineLoop.RunUntil(() => volume.m_zone.m_energy == 1, 1.5f));
            Assert.False(enemy.m_haveBeginDie);
        }

        /// <summary>Starts the level and kills every enemy that comes until one of the named kind does.</summary>
        private static Enemy StartLevelUntil(string level, string name)
        {
            EngineLoop.Reset();
            Program.Start(level);
            Enemy kind = null;
            Assert.True(EngineLoop.RunUntil(() =>
            {
                kind = Enemies().FirstOrDefault(e => e.m_data.name == name);
                Array.ForEach(Enemies(), e => { if (e != kind) e.BeginDie("Die"); });
                return kind != null;
            }, 30f), level);
            return kind;
        }

        /// <summary>Level1's tutorial enemy holds the clock and spawning; each ordinary level's own kind comes after the
        /// other waves (killed at once here), attacks the player and falls to shots on its volume; Level7's explosive enemy
        /// takes its crate's common enemy with it.</summary>
        [Fact]
        public void TheLevelsOwnEnemyKindsComeAttackAndAreShotDown()
        {
            LevelTests.StartLevel();
            Assert.True(EngineLoop.RunUntil(() => Enemies().Length == 1, 1.5f));
            float timer = GameAssets.Level.CurrentTimer.Value;
            EngineLoop.Run(0.5f);
            Assert.Equal((timer, false), (GameAssets.Level.CurrentTimer.Value, GameAssets.Level.CanSpawnEnemies.Value));
            Enemies()[0].BeginDie("Die");
            EngineLoop.Run(0.1f);
            Assert.True(GameAssets.Level.CurrentTimer.Value < timer);

            foreach ((string level, string name) in new[] { ("Level4", "ZombieOgro"), ("Level5", "ZombieBumeran"), ("Level7", "ZombieExplosivo"), ("Level8", "ZombieViento"), ("Level10", "ZombieZigzag") })
            {
                Enemy kind = StartLevelUntil(level, name);
                IntVariable lives = GameAssets.Players[0].Lives;
                int before = lives.Value;
                Assert.True(EngineLoop.RunUntil(() => GameAssets.Players[0].IsCaught.Value || lives.Value < before, 20f), level);
                IDamageable volume = kind.m_colliders[0].GetComponent<EnemyCollisionVolume>();
                int hits = 0;
                for (; hits < 20 && !kind.m_haveBeginDie; hits++)
                {
                    volume.TakeDamage(DamageType.Normal, 1);
                }
                // The ogre's guard takes its first 10 points.
                Assert.Equal((level, name == "ZombieOgro" ? 13 : 3), (level, hits));
            }

            // Level7's explosive enemy, shot down before Zombi3 is due, takes the crate Barricada out of the spawner's
            // list: Zombi3's common enemy never comes.
            Enemy explosive = StartLevelUntil("Level7", "ZombieExplosivo");
            IDamageable explosiveVolume = explosive.m_colliders[0].GetComponent<EnemyCollisionVolume>();
            Assert.True(EngineLoop.RunUntil(() =>
            {
                explosiveVolume.TakeDamage(DamageType.Normal, 1);
                return explosive.m_haveBeginDie;
            }, 0.4f));
            Assert.False(EngineLoop.RunUntil(() => Enemies().Any(e => e.m_data.name == "ZombieComun"), 3f));
        }
    }
}
