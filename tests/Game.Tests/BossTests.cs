// J17 bosses: world 1's boss level, the dog (Perro) and its second phase (Mono), hit through IDamageable.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Velberen.ZPIW;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BossTests : EngineTest
    {
        private static int Points(string panel)
        {
            BossEnergyPanel energy = Object.FindObjectsOfType<BossEnergyPanel>().FirstOrDefault(p => p.name == panel);
            return energy == null ? -1 : energy.GetComponentsInChildren<UnityEngine.UI.Image>().Count(i => i.name.StartsWith("Point"));
        }

        [Fact]
        public void PerroHitThroughIDamageableTurnsIntoMonoWhoseDeathEndsTheLevel()
        {
            GameAssets.GameStats.m_currentGameMode = GlobalGameStats.GameMode.Historia;
            GameAssets.GameStats.m_player1Character = GameAssets.Player1Character;
            Program.Start(GameAssets.PerroLevelName);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Perro>() != null, 5f));
            EngineLoop.Run(0.2f);
            Perro perro = Object.FindObjectOfType<Perro>();
            IDamageable dog = perro.GetComponentInChildren<PerroCollisionVolume>();

            dog.TakeDamage(DamageType.Normal, 2);
            EngineLoop.Run(0.2f);
            Assert.Equal(4, Points("PerroEnergyPanel"));
            Assert.True(perro != null);

            dog.TakeDamage(DamageType.Fire, 4);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Mono>() != null, 2f));
            EngineLoop.Run(0.2f);
            Assert.True(perro == null);
            Assert.Equal(-1, Points("PerroEnergyPanel"));
            Assert.Equal(6, Points("MonoEnergyPanel"));
            Assert.Equal(5000, GameAssets.Players[0].Score.Value);
            Assert.False(GameAssets.Level.LevelEnded.Value);

            IDamageable monkey = Object.FindObjectOfType<Mono>().GetComponentInChildren<MonoCollisionVolume>();
            monkey.TakeDamage(DamageType.Normal, 6);
            Assert.True(EngineLoop.RunUntil(() => GameAssets.Level.LevelEnded.Value, 2f));
            Assert.Equal(10000, GameAssets.Players[0].Score.Value);
        }
    }
}
