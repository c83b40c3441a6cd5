// Bosses: each world's boss level, started as the program starts it, fought to its end through
// the bosses' hit volumes (IDamageable).
using System;
using System.Linq;
using Example;
using UnityEngine;
using Velberen.ZPIW;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Sharing the "Engine" collection with EnemyTests keeps xUnit from running these classes in
    /// parallel. Each test gets a fresh instance, so the EngineTest constructor resets the engine
    /// loop and points the save folder at a new temporary directory before every test.
    /// </summary>
    [Collection("Engine")]
    public class BossTests : EngineTest
    {
        /// <summary>
        /// Counts the Image children whose names start with "Point" under the energy panel of the
        /// given name. It returns -1 when no panel of that name exists, so an expected -1 means the
        /// panel has been removed, not that it is empty. A full bar in these tests reads 6.
        /// </summary>
        private static int Points(string panel)
        {
            BossEnergyPanel energy = Object.FindObjectsOfType<BossEnergyPanel>().FirstOrDefault(p => p.name == panel);
            return energy == null ? -1 : energy.GetComponentsInChildren<UnityEngine.UI.Image>().Count(i => i.name.StartsWith("Point"));
        }

        /// <summary>
        /// Story mode and player 1's character are set before Program.Start, so the level starts in
        /// that mode with that character.
        /// </summary>
        private static void StartBossLevel(string scene)
        {
            GameAssets.GameStats.m_currentGameMode = GlobalGameStats.GameMode.Historia;
            GameAssets.GameStats.m_player1Character = GameAssets.Player1Character;
            // Lives for a whole fight that nobody dodges.
            GameAssets.Players[0].Lives.Value = 99;
            // Program.Start only begins the scene; callers then advance EngineLoop to let it play.
            Program.Start(scene);
        }

        /// <summary>Starts a level whose boss waits in the scene; its wave's event (ActivarJefe) brings it in.</summary>
        private static T SceneBoss<T>(string scene) where T : Component
        {
            StartBossLevel(scene);
            // Half a second of engine time lets the scene's wave event run before the boss is
            // looked up.
            EngineLoop.Run(0.5f);
            T boss = Object.FindObjectOfType<T>();
            // The component found must sit on the same GameObject that EventManager holds as the
            // level's boss.
            Assert.Same(EventManager.Instance.m_levelBoss, boss.gameObject);
            return boss;
        }

        /// <summary>Hits the volume every tenth of a second until the condition holds or the time is up.</summary>
        private static bool HitUntil(IDamageable volume, int amount, Func<bool> done, float seconds)
        {
            // Each pass hits once and then runs at most 0.1 s of engine time, so the condition is
            // checked after every hit. For seconds = 3 that is about 30 hits and at most about 3 s
            // of engine time.
            for (float t = 0f; t < seconds; t += 0.1f)
            {
                volume.TakeDamage(DamageType.Normal, amount);
                // RunUntil returns true as soon as the condition holds inside this slice, which
                // ends the loop early.
                if (EngineLoop.RunUntil(done, 0.1f))
                {
                    return true;
                }
            }
            // The condition never held within the budget; callers wrap the result in Assert.True.
            return false;
        }

        [Fact]
        public void FaisanBroughtDownTurnsIntoPerroThenMonoWhoseDeathWinsTheLevelAndWorldOnesAchievement()
        {
            StartBossLevel(GameAssets.PerroLevelName);
            // The pheasant has to appear within 5 s, and the scene must contain the temple object.
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Faisan>() != null, 5f));
            Faisan faisan = Object.FindObjectOfType<Faisan>();
            Assert.NotNull(GameObject.Find("n3ds_momotaro_03_templo"));

            // First phase: any hit goes to a wing; a broken wing brings the bird down at its state's end.
            Assert.True(HitUntil(faisan.m_cabeza, 1, () => faisan.m_isBringedDown, 20f));
            Assert.True(HitUntil(faisan.m_cabeza, 1, () => Object.FindObjectOfType<Perro>() != null, 5f));
            EngineLoop.Run(0.2f);
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // checks that the pheasant was removed when the dog came in.
            Assert.True(faisan == null);
            Assert.Equal(5000, GameAssets.Players[0].Score.Value);

            Perro perro = Object.FindObjectOfType<Perro>();
            IDamageable dog = perro.GetComponentInChildren<PerroCollisionVolume>();
            // Two points of normal damage leave the dog's panel at 4 points once 0.2 s have run.
            dog.TakeDamage(DamageType.Normal, 2);
            EngineLoop.Run(0.2f);
            Assert.Equal(4, Points("PerroEnergyPanel"));
            // Four points of fire damage finish the dog; the monkey must appear within 2 s.
            dog.TakeDamage(DamageType.Fire, 4);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Mono>() != null, 2f));
            EngineLoop.Run(0.2f);
            Assert.True(perro == null);
            // The dog's panel is gone, the monkey's panel is full, and the level is still running.
            Assert.Equal(-1, Points("PerroEnergyPanel"));
            Assert.Equal(6, Points("MonoEnergyPanel"));
            Assert.False(GameAssets.Level.LevelEnded.Value);

            IDamageable monkey = Object.FindObjectOfType<Mono>().GetComponentInChildren<MonoCollisionVolume>();
            // Six points of damage end the level. The score rises from 5000 to 15000.
            monkey.TakeDamage(DamageType.Normal, 6);
            Assert.True(EngineLoop.RunUntil(() => GameAssets.Level.LevelEnded.Value, 2f));
            Assert.Equal(15000, GameAssets.Players[0].Score.Value);

            // Won in story mode: going on from the results unlocks world 1's achievement.
            GameObject next = GameObject.Find("ResultScreen").transform.Find("ContinueToNextLevel").gameObject;
            // The continue button on the result screen becomes active within 15 s.
            Assert.True(EngineLoop.RunUntil(() => next.activeSelf, 15f));
            // The achievement must still be unset before Confirm is pressed, or the later check
            // would prove nothing.
            Steamworks.SteamUserStats.GetAchievement("LOGRO_MOMOTARO", out bool before);
            Assert.False(before);
            LevelTests.Hold("Confirm", 0.05f);
            Assert.True(EngineLoop.RunUntil(() => Steamworks.SteamUserStats.GetAchievement("LOGRO_MOMOTARO", out bool won) && won, 2f));
            // Only the named achievement is set; the other one stays unset.
            Steamworks.SteamUserStats.GetAchievement("LOGRO_DOROTHY", out bool other);
            Assert.False(other);
        }

        [Fact]
        public void LenadorComesInThroughItsWaveEventAndFightsEveryPhaseToItsDeath()
        {
            Lenador lenador = SceneBoss<Lenador>(GameAssets.LenadorLevelName);
            // Only the volume flagged m_isCuerpo is hit; the woodcutter's other volumes are
            // skipped.
            IDamageable body = lenador.GetComponentsInChildren<LenadorCollisionVOlume>().First(v => v.m_isCuerpo);

            // Cuts the tree (slices), throws its axe and trees, shoots missiles walking, then flying.
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<RodajaLenador>() != null, 25f));
            Assert.True(HitUntil(body, 2, () => Object.FindObjectOfType<ArbolRodandoProjectile>() != null, 40f));
            Assert.True(HitUntil(body, 2, () => Object.FindObjectsOfType<EnemyProyectile>().Any(p => p.name.StartsWith("Misil")), 40f));
            // The flying phase is detected by the boss rising above a height of 1.
            Assert.True(HitUntil(body, 2, () => lenador.transform.position.y > 1f, 40f));
            Assert.True(HitUntil(body, 2, () => GameAssets.Level.LevelEnded.Value, 60f));
            Assert.Equal(15000, GameAssets.Players[0].Score.Value);
        }

        [Fact]
        public void ABossWaveStaysOpenPastItsEscortsDeathAndTheLevelsEnd()
        {
            SceneBoss<Lenador>(GameAssets.LenadorLevelName);
            // More than one enemy means the boss plus at least one escort.
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<Enemy>().Length > 1, 10f));
            Object.FindObjectsOfType<Enemy>().First(e => !(e is Lenador)).KillEnemy(false);
            EngineLoop.Run(1f);
            // As the boss's death ends it; no new wave comes once the results have the cameras.
            EventManager.Instance.EndLevel();
            // Only entries logged as LogType.Exception are counted. The handler is removed before
            // asserting, so it cannot stay attached for later tests.
            int errors = 0;
            Application.LogCallback count = (text, stack, type) => errors += type == LogType.Exception ? 1 : 0;
            Application.logMessageReceived += count;
            EngineLoop.Run(20f);
            Application.logMessageReceived -= count;
            Assert.Equal(0, errors);
        }

        [Fact]
        public void ReinaLosesHerTowersThenCommandsHerSoldiersThenBreakDancesToHerDeath()
        {
            ReinaTorres towers = SceneBoss<ReinaTorres>(GameAssets.ReinaLevelName);
            // ToArray iterates a snapshot, so changes to m_towers during the fight do not disturb
            // the loop.
            foreach (QueenTowerData tower in towers.m_towers.ToArray())
            {
                // A tower counts as down once its volume's collider is disabled.
                Assert.True(HitUntil(tower.m_volume, 10, () => !tower.m_volume.GetComponent<Collider>().enabled, 30f));
            }
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<ReinaOrdenando>() != null, 5f));
            ReinaOrdenando ordenando = Object.FindObjectOfType<ReinaOrdenando>();
            // The test waits until the queen's bar has points and at least one card soldier is
            // listening.
            Assert.True(EngineLoop.RunUntil(() => Points("ReinaEnergyPanel") > 0 && Object.FindObjectsOfType<CardSoldierListener>().Length > 0, 20f));
            // The towers' hits are not the queen's bar, which her commanding phase sizes and shows full.
            Assert.Equal(6, Points("ReinaEnergyPanel"));
            IDamageable queen = ordenando.GetComponentInChildren<ReinaOrdenandoCollisionVolume>();
            Assert.True(HitUntil(queen, 10, () => Object.FindObjectOfType<ReinaBreakDance>() != null, 30f));
            // Hitting the commanding queen until the break-dance phase begins halves the bar, from
            // 6 points to 3.
            Assert.Equal(3, Points("ReinaEnergyPanel"));
            IDamageable dancer = Object.FindObjectOfType<ReinaBreakDance>().GetComponentInChildren<ReinaBreakCollisionVolume>();
            Assert.True(HitUntil(dancer, 10, () => GameAssets.Level.LevelEnded.Value, 30f));
            Assert.Equal(-1, Points("ReinaEnergyPanel"));
        }

        [Fact]
        public void PrincipeCelebratesThenFightsWithColumnsThenWithPerfumeToHisDeath()
        {
            PrincipeCelebracion celebracion = SceneBoss<PrincipeCelebracion>(GameAssets.PrincipeLevelName);
            // The celebration phase must fill the bar to 6 before any hit lands.
            Assert.True(EngineLoop.RunUntil(() => Points("PrincipeEnergyPanel") == 6, 15f));
            Assert.True(HitUntil(celebracion.GetComponentInChildren<PrincipeCelebracionCollisionVolume>(), 10, () => Object.FindObjectOfType<PrincipeEnfadado>() != null, 30f));
            // One bar for the three phases (300, 300 and the rolling column's 250, 400): the first is gone.
            Assert.Equal(5, Points("PrincipeEnergyPanel"));

            PrincipeEnfadado enfadado = Object.FindObjectOfType<PrincipeEnfadado>();
            // A stray shot leaves standing a column he has not pulled out; he pulls out the first and swings it.
            GameObject.Find("columna_02").GetComponent<DestructibleElement>().TakeDamage(DamageType.Normal, 50);
            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("columna_01") == null, 15f));
            Assert.NotNull(GameObject.Find("columna_02"));
            // Only the body volume flagged m_changesEnergyBar is hit.
            IDamageable body = enfadado.GetComponentsInChildren<PrincipeEnfadadoCollisionVolume>().First(v => v.m_changesEnergyBar);
            Assert.True(HitUntil(body, 10, () => Object.FindObjectOfType<PrincipePerfume>() != null, 30f));

            // The angry prince died holding a normal column, whose volume does not change the bar.
            Assert.True(EngineLoop.RunUntil(() => Points("PrincipeEnergyPanel") > 0, 3f));
            IDamageable perfume = Object.FindObjectOfType<PrincipePerfume>().GetComponentInChildren<PrincipePerfumeVOlumeCOllision>();
            Assert.True(HitUntil(perfume, 10, () => GameAssets.Level.LevelEnded.Value, 40f));
            // The three prince phases together bring the score to 20000.
            Assert.Equal(20000, GameAssets.Players[0].Score.Value);
            Assert.Equal(-1, Points("PrincipeEnergyPanel"));
        }
            [Fact]
        public void PheasantsDroppingsBlastAndEggsHatchChicksThePrincesDwarvesGetUpAndHeTurnsOnHisRollingColumn()
        {
            StartBossLevel(GameAssets.PerroLevelName);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<Faisan>() != null, 5f));
            Faisan faisan = Object.FindObjectOfType<Faisan>();
            int lives = GameAssets.Players[0].Lives.Value;
            // A dropping lands a metre beside the player: out of its own reach, in its blast's.
            Object.Instantiate(faisan.m_particulasBombardeoCagada, new Vector3(0.9f, 3f, 2f), Quaternion.identity).GetComponent<CagadaFaisan>().Launch(faisan.gameObject);
            // The explosion must appear within 1 s and cost exactly one life.
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CagadaFaisanExplosion>() != null, 1f));
            Assert.Equal(lives - 1, GameAssets.Players[0].Lives.Value);
            Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PollitoCollisionVolume>() != null, 45f));
            PollitoCollisionVolume chick = Object.FindObjectOfType<PollitoCollisionVolume>();
            int score = GameAssets.Players[0].Score.Value;
            // Hits of 1 continue until the chick is destroyed; killing it adds 100 points.
            Assert.True(HitUntil(chick, 1, () => chick == null, 3f));
            Assert.Equal(score + 100, GameAssets.Players[0].Score.Value);

            // In the same test, the prince level is started through its wave event.
            PrincipeCelebracion celebracion = SceneBoss<PrincipeCelebracion>(GameAssets.PrincipeLevelName);
            EnemyEnano dwarf = Object.FindObjectOfType<EnemyEnano>();
            // The dwarf starts out scared (Asustado). Three points of damage mark it dead, and
            // within 3 s it gets up again.
            Assert.Equal(BehaviourType.Asustado, dwarf.m_currentBehaviour.m_type);
            ((IDamageable)dwarf.GetComponentInChildren<EnanoCollisionVolume>()).TakeDamage(DamageType.Normal, 3);
            Assert.True(dwarf.m_isDead);
            Assert.True(EngineLoop.RunUntil(() => !dwarf.m_isDead, 3f));
            Assert.True(HitUntil(celebracion.GetComponentInChildren<PrincipeCelebracionCollisionVolume>(), 10, () => Object.FindObjectOfType<PrincipeEnfadado>() != null, 30f));
            // After his three columns he climbs the fourth, turning sideways as the climb ends, and rolls.
            PrincipeEnfadado enfadado = Object.FindObjectOfType<PrincipeEnfadado>();
            // The test waits up to 60 s for the rolling column to roll. The check that follows
            // asserts a yaw of 270 degrees, rounded to two decimal places.
            Assert.True(EngineLoop.RunUntil(() => enfadado.m_rollingColumnEnemy.m_isRolling, 60f));
            EngineLoop.Run(0.2f);
            Assert.Equal(270f, enfadado.transform.rotation.eulerAngles.y, 2);
            // Four seconds on, the column turns to roll forwards, and that event runs.
            GameObject mark = new GameObject("RodarAdelante");
            // The mark is destroyed only by this DestruirObjeto action, which targets the mark by
            // name.
            DestruirObjeto destroy = ScriptableObject.CreateInstance<DestruirObjeto>();
            destroy.m_nombre = mark.name;
            EventData forwards = new EventData(new PelvaNix.XMLSerialization.Events.EventDataRaw { m_nombre = "Enfadado_Rodar_Adelante", m_eventActions = new PelvaNix.XMLSerialization.Events.EventActionRaw[0] }, "");
            forwards.m_eventActions = new EventAction[] { destroy };
            // The level's event container is replaced with one holding only this event. If the
            // mark is destroyed within 4.5 s, the event was raised by its name and its action ran.
            EventManager.Instance.m_levelEventsContainer = ScriptableObject.CreateInstance<LevelEventsContainer>();
            EventManager.Instance.m_levelEventsContainer.m_eventDatas = new[] { forwards };
            Assert.True(EngineLoop.RunUntil(() => mark == null, 4.5f));
        }
    }
}
