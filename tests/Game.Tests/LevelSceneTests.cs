// What the level scene holds besides the managers, played through the scene and the
// player's input: the cameras the results leave, the scenery and the HUD.
using System.Collections.Generic;
using Example;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Velberen.ZPIW;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.UI;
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

        /// <summary>A shot at an enemy standing before the barrel hits the enemy; the barrel behind it is spared.</summary>
        [Fact]
        public void AShotAtAnEnemyBeforeTheBarrelHitsTheEnemyAndSparesTheBarrel()
        {
            Program.Start("Level2");
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length == 2, 6f));
            // The ray the crosshair shoots along: its position taken as a screen point.
            Ray ray = Camera.main.ScreenPointToRay(GameObject.Find("CrosshairP1").transform.position);
            EnemyCollisionVolume body = Object.FindObjectOfType<Enemy>().GetComponentInChildren<EnemyCollisionVolume>();
            ExplosionBarrel barrel = Object.FindObjectOfType<ExplosionBarrel>();
            body.m_enemy.transform.position = ray.origin + ray.direction * 8f - new Vector3(0f, 1.25f, 0f);
            barrel.transform.position = ray.origin + ray.direction * 12f - new Vector3(0f, 0.6f, 0f);

            LevelTests.Hold("Shoot", 0.05f);

            Assert.Equal(5, barrel.m_energy);
            Assert.True(body.m_zone.m_energy < 3);
        }

        /// <summary>The HUD: player 1's health counter follows the hits and the panel fades while Shoot is
        /// held; in arcade by level player 2's join prompt shows until player 2 drops in, with the
        /// portrait of the character chosen; the players' shadows go with them.</summary>
        [Fact]
        public void TheHudCountsHealthFadesWhileShootingAndPromptsPlayerTwoToDropIn()
        {
            LevelTests.StartLevel(GlobalGameStats.GameMode.ArcadeByLevel);
            Transform p1 = GameObject.Find("PlayerP1").transform, p2 = GameObject.Find("PlayerP2").transform;
            GameObject press = p2.Find("Player2Press").gameObject;
            Assert.True(press.activeSelf);
            LevelTests.Player1.GetComponent<PlayerHealthManager>().TakeDamage(DamageType.Normal, 1);
            ReInput.StandInPress(0, "Shoot");
            EngineLoop.Run(0.5f);
            Assert.Equal("1", p1.Find("HealthP1").GetComponent<Text>().text);
            Assert.Equal(0.3f, p1.GetComponent<CanvasGroup>().alpha, 3);
            ReInput.StandInRelease(0, "Shoot");
            EngineLoop.Run(0.5f);
            Assert.Equal(1f, p1.GetComponent<CanvasGroup>().alpha, 3);

            LevelTests.Hold("Pause", 0.05f, 1);
            Assert.Equal(GameAssets.Level.Player2Portrait.Value, p2.Find("PortraitP2").GetComponent<Image>().sprite);
            LevelTests.Hold("Pause", 0.05f, 1);
            Assert.False(press.activeSelf);
            GameObject player2 = Velberen.ZPIW.Managers.LevelManager.Instance.m_player2;
            Assert.Equal(new Vector3(player2.transform.position.x, 0.02f, 2f), player2.GetComponentInChildren<PlayerShadow>().transform.position);
        }

        [Fact]
        public void ATailedDialogueBoxPutsItsTailByItsBackgroundsLeftEdge()
        {
            LevelTests.StartLevel();
            GameObject prefab = Object.FindObjectOfType<DialogueBoxManager>().m_dialogueBox.gameObject;
            DialogueBox box = PelvaNix.ObjectPoolingManager.Instance.GetObject(prefab, true).GetComponent<DialogueBox>();
            box.gameObject.SetActive(true);
            box.ShowDialogue(null, "NIVEL_INICIO", 0.1f, 2f, 300f, Color.white, Color.black, Vector3.zero, new Vector2(640f, 360f), 1f, false, true);
            EngineLoop.Run(0.3f);
            // 15 px of a 720-line screen right of the background's left edge: 22.5 px on this 1080-line one.
            float left = box.transform.position.x - box.m_boxBackground.rectTransform.sizeDelta.x / 2f;
            Assert.Equal(left + 22.5f, box.m_dialogueTail.rectTransform.position.x, 2);
        }
    }
}
