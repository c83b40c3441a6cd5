// The end scenes' assets: the game-over sounds, the credits scene's name; world 1's later phases,
// the dog (Perro) that turns into the monkey (Mono) when beaten, each with one vital body volume;
// and what every boss prefab and boss level is made from (BossMake).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Velberen.Plugins.Data;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using PelvaNix.XMLSerialization.Events;
using static Example.LevelMake;

namespace Example
{
    public static partial class GameAssets
    {
        /// <summary>The credits scene: the story's last entry in the level order.</summary>
        public const string CreditsSceneName = "Credits";

        /// <summary>World 1's boss level: the first level's stage with the pheasant as its one wave.</summary>
        public const string PerroLevelName = "NivelPerro";

        private static LevelSetup s_perroLevel;

        public static AudioData GameOverClip => Sound("GameOver", 4f);
        public static AudioData PlayerAppearsClip => Sound("JugadorAparece", 2f);

        /// <summary>The monkey, the dog's next phase: throws skulls from one side or jumps sides; 6 energy.</summary>
        public static GameObject Mono => Shared("Mono", BossMake.Mono);

        /// <summary>The dog, the pheasant's next phase: idles, charges, digs throwing rocks; 6 energy.</summary>
        public static GameObject Perro => Shared("Perro", BossMake.Perro);

        /// <summary>World 1's boss level: the pheasant, which turns into the dog and then the monkey.</summary>
        public static LevelSetup PerroLevel
        {
            get { return s_perroLevel != null && s_perroLevel.Data != null ? s_perroLevel : (s_perroLevel = BossMake.FaisanLevel()); }
        }
    }

    /// <summary>Makes the boss prefabs and their levels.</summary>
    internal static partial class BossMake
    {
        /// <summary>The dog, the pheasant's next phase: idles, charges, digs throwing rocks; one vital body volume of 6.</summary>
        internal static GameObject Perro()
        {
            return Boss<Perro>("Perro", (go, perro) =>
            {
                perro.m_mono = GameAssets.Mono;
                perro.m_meleeLayerMask = LayerMask.GetMask("Player");
                perro.m_posicionIzquierdaInicioEstampida = new Vector3(-8f, 0f, 14f);
                perro.m_posicionDerechaInicioEstampida = new Vector3(8f, 0f, 14f);
                perro.m_posicionIzquierdaVueltaDespuesEstampida = new Vector3(-8f, 0f, 10f);
                perro.m_posicionDerechaVueltaDespuesEstampida = new Vector3(8f, 0f, 10f);
                perro.m_posicionDeDecision = new Vector3(0f, 0f, 14f);
                perro.m_roca = Projectile<EnemyProyectile>("Roca");
                perro.m_originRoca = Child(go, "OrigenRoca", new Vector3(0f, 1f, -1f)).transform;
            }, new Zone("cuerpo", 6, new Vector3(0f, 1f, 0f), Volume<PerroCollisionVolume, Perro>((v, perro) =>
            {
                v.m_perro = perro;
                v.m_changesEnergyBar = true;
            })));
        }

        /// <summary>The monkey, the dog's next phase: throws skulls from one side or jumps sides; one vital body volume of 6.</summary>
        internal static GameObject Mono()
        {
            return Boss<Mono>("Mono", (go, mono) =>
            {
                mono.m_calavera = Projectile<EnemyProyectile>("Calavera");
                mono.m_origenCalvera = Child(go, "Mano", new Vector3(0.5f, 1.5f, 0f)).transform;
                mono.m_posicionIzquierda = new Vector3(-6f, 0f, 14f);
                mono.m_posicionDerecha = new Vector3(6f, 0f, 14f);
                mono.m_rangoTiempoLanzarEscombro = new Vector2(1f, 2f);
            }, new Zone("cuerpo", 6, new Vector3(0f, 1f, 0f), Volume<MonoCollisionVolume, Mono>((v, mono) =>
            {
                v.m_mono = mono;
                v.m_changesEnergyBar = true;
            })));
        }

        /// <summary>A zone's volume of that kind, given the boss it belongs to (the zone's parent).</summary>
        internal static System.Func<GameObject, EnemyCollisionVolume> Volume<TVolume, TBoss>(System.Action<TVolume, TBoss> boss)
            where TVolume : EnemyCollisionVolume where TBoss : Component
        {
            return body =>
            {
                TVolume volume = body.AddComponent<TVolume>();
                boss(volume, body.transform.parent.GetComponent<TBoss>());
                return volume;
            };
        }

        /// <summary>A hit zone: its volume's name, energy, place on the body and the volume component it gets.</summary>
        internal sealed class Zone
        {
            public readonly string Name;
            public readonly int Energy;
            public readonly Vector3 Position;
            public readonly System.Func<GameObject, EnemyCollisionVolume> Volume;
            public bool Vital = true;

            public Zone(string name, int energy, Vector3 position, System.Func<GameObject, EnemyCollisionVolume> volume)
            {
                Name = name;
                Energy = energy;
                Position = position;
                Volume = volume;
            }
        }

        /// <summary>A boss prefab that stands where its states put it (no score of its own).</summary>
        internal static GameObject Boss<T>(string name, System.Action<GameObject, T> fields, params Zone[] zones) where T : Enemy
        {
            return Boss(name, new ZombiIAData { m_velocidad = "0", m_paradoBehaviourData = new IAZombieBehaviourData { m_puedeAtacar = "false" } }, "0", fields, zones);
        }

        /// <summary>An enemy prefab: its data (its behaviour, score, one hit zone a volume), animator, the zones' volumes, then its own fields.</summary>
        internal static GameObject Boss<T>(string name, ZombiIAData ia, string score, System.Action<GameObject, T> fields, params Zone[] zones) where T : Enemy
        {
            ZonaDeImpactoEnemyData[] raw = System.Array.ConvertAll(zones, z => new ZonaDeImpactoEnemyData
            {
                m_malla = z.Name, m_energia = z.Energy.ToString(), m_volumenDeColision = z.Name, m_isVital = z.Vital ? "true" : "false",
            });
            EnemyData data = GameAssets.Asset<EnemyData>(name, d => d.SetData(new ZombieRawData
            {
                m_nombre = name,
                m_escala = "2",
                m_puntuacionAlMorir = score,
                m_mallas = new MallaZombieData[0],
                m_zonasDeImpacto = raw,
                m_armas = new[] { new ArmasZombieData { m_zonasDeImpactoNecesariasParaDisparar = new ZonaDeImpactoNEcesariaParaDisparar[0] } },
                m_ia = ia,
                m_animaciones = new AnimationsZombie(),
                m_sonidos = new SonidosZombieRaw(),
                m_sonidosDeImpacto = new SonidosZombieData[0],
            }));
            data.m_ia.m_iniciarIaInmediatamente = true;
            data.m_sounds.m_sonidosDeImpacto = new[] { GameAssets.Sound("ImpactoJefe", 0.3f) };
            LevelAssets l = GameAssets.Level;

            return GameAssets.Prefab(name, go =>
            {
                go.layer = LayerMask.NameToLayer("Enemies");
                go.AddComponent<Animator>();
                T boss = go.AddComponent<T>();
                boss.m_data = data;
                boss.m_currentIaData = data.m_ia;
                boss.m_inCinematicMode = Bool(l.InCinematicMode);
                boss.m_isPause = Bool(l.IsPaused);
                boss.m_enemyDeathEvent = l.EnemyDeath;
                boss.m_enemyDestroyedEvent = l.EnemyDestroyed;
                boss.m_props = new GameObject[0];
                boss.m_additionalPartsToFade = new Renderer[0];
                // The engine makes a serialized field's object even where no spawner fills it.
                boss.m_generador = (SpawnerInstance)RuntimeHelpers.GetUninitializedObject(typeof(SpawnerInstance));

                Collider[] colliders = new Collider[zones.Length];
                for (int i = 0; i < zones.Length; i++)
                {
                    GameObject body = Child(go, zones[i].Name, zones[i].Position);
                    BoxCollider box = body.AddComponent<BoxCollider>();
                    box.size = new Vector3(2f, 2f, 2f);
                    Child(body, "Mesh", Vector3.zero).AddComponent<MeshRenderer>();
                    colliders[i] = box;
                }
                boss.m_colliders = colliders;
                for (int i = 0; i < zones.Length; i++)
                {
                    EnemyCollisionVolume volume = zones[i].Volume(colliders[i].gameObject);
                    volume.m_enemy = boss;
                    volume.m_zone = new ImpactZoneZombie(raw[i]);
                    volume.m_mesh = colliders[i].transform.GetChild(0).gameObject;
                }
                fields(go, boss);
                Blanks(boss);
            });
        }

        /// <summary>Each sound and particle effect field of the boss's own class left unset gets a blank one named after the field.</summary>
        private static void Blanks(Enemy boss)
        {
            foreach (System.Reflection.FieldInfo f in boss.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
            {
                string name = boss.GetType().Name + f.Name.Substring(2);
                bool effect = f.FieldType == typeof(GameObject) && (f.Name.StartsWith("m_particulas") || f.Name.EndsWith("Particles") || f.Name.EndsWith("ParticleSystem"));
                if (f.GetValue(boss) == null && (effect || f.FieldType == typeof(AudioData)))
                {
                    f.SetValue(boss, effect ? Effect(name) : (object)GameAssets.Sound(name, 0.5f));
                }
            }
        }

        /// <summary>
        /// A boss level on the first level's stage, its one wave "Jefe" (the boss at 1 s, or its escort
        /// when the level's event of that name brings in the boss the scene holds); a boss level starts
        /// the player active.
        /// </summary>
        internal static LevelSetup Level(string name, int id, GameObject boss, params EventActionRaw[] onBossWave)
        {
            LevelSetup first = GameAssets.Level1;
            LevelSetup setup = new LevelSetup
            {
                Data = Object.Instantiate(first.Data),
                CameraEvents = first.CameraEvents,
                Particles = first.Particles,
            };
            setup.Data.name = setup.Data.m_nombre = name;
            setup.Data.m_levelId = id;
            setup.Data.m_nivelDeJefe = true;
            setup.Data.m_unlocksNewCharacter = false;
            setup.Data.m_objetivoDePuntuacionDeDestruccion = -1f;
            setup.Data.m_musicFile = GameAssets.Sound("MusicaJefe", 60f, true, true);
            List<LevelStadistics> statistics = GameAssets.PersistentData.m_levelStatistics;
            setup.Statistics = statistics[Mathf.Min(id, statistics.Count) - 1];
            List<EventData> events = new List<EventData>(first.Events.m_eventDatas);
            if (onBossWave.Length > 0)
            {
                events.Insert(0, new EventData(new EventDataRaw { m_nombre = "Jefe", m_eventActions = onBossWave }, ""));
            }
            setup.Events = GameAssets.Asset<LevelEventsContainer>(name + "Events", e => e.m_eventDatas = events.ToArray());
            // A boss the scene holds comes with an escort: a common enemy at 8 s, back 6 s after each death.
            GameObject enemy = boss != null ? boss : GameAssets.CommonEnemy;
            Generador[] spawners =
            {
                new Generador
                {
                    m_nombre = boss != null ? boss.name : "Escolta", m_minuto = "0", m_segundo = "0", m_posicion = boss != null ? "0 0 14" : "4 0 12",
                    m_tiempoParaVolverAEmpezar = boss != null ? "0" : "6",
                    m_generaEn = new GeneraEn { m_minuto = "0", m_segundo = boss != null ? "1" : "8", m_enemigo = "Enemigos/" + enemy.name + ".xml" },
                },
                // The wave's last spawner comes later than the level lasts, so the wave never ends
                // and the level's event "Jefe" runs once, not again after each escort or the boss.
                new Generador
                {
                    m_nombre = "FinDeOleada", m_minuto = "0", m_segundo = "0", m_posicion = "0 0 14", m_tiempoParaVolverAEmpezar = "0",
                    m_generaEn = new GeneraEn { m_minuto = "99", m_segundo = "0", m_enemigo = "Enemigos/" + enemy.name + ".xml" },
                },
            };
            setup.Enemies = GameAssets.Asset<EnemyGenerator>(name + "Waves", g => g.SetData(new GeneradoresData
            {
                m_segundoInicial = "0",
                m_grupos = new[] { new Grupo { m_nombre = "Jefe", m_generadores = spawners } },
            }));
            foreach (SpawnerInstance spawner in setup.Enemies.m_groups[0].m_spawners)
            {
                spawner.m_enemyPrefab = enemy;
                spawner.m_activadores = spawner.m_activadores ?? new string[0];
                spawner.m_desactivadores = spawner.m_desactivadores ?? new string[0];
            }
            return setup;
        }

        /// <summary>A thrown rock, skull, fireball, axe...: a small sphere that hurts the player it reaches.</summary>
        internal static GameObject Projectile<T>(string name) where T : EnemyProyectile
        {
            return GameAssets.Prefab(name, go =>
            {
                go.layer = 2;
                SphereCollider sphere = go.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 0.3f;
                go.AddComponent<MeshRenderer>();
                go.AddComponent<T>();
            });
        }
    }
}
