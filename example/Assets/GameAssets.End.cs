// The end scenes' assets: the game-over sounds, the credits scene's name, and the boss of world 1:
// the dog (Perro) that turns into the monkey (Mono) when beaten, each with one vital body volume,
// and the level where it is the one wave.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using static Example.LevelMake;

namespace Example
{
    public static partial class GameAssets
    {
        /// <summary>The credits scene: the story's last entry in the level order.</summary>
        public const string CreditsSceneName = "Credits";

        /// <summary>World 1's boss level: the first level's stage with the dog as its one wave.</summary>
        public const string PerroLevelName = "NivelPerro";

        private static LevelSetup s_perroLevel;

        public static AudioData GameOverClip => Sound("GameOver", 4f);
        public static AudioData PlayerAppearsClip => Sound("JugadorAparece", 2f);

        /// <summary>The monkey, the boss's second phase: throws skulls from one side or jumps sides; 6 energy.</summary>
        public static GameObject Mono => Shared("Mono", () => BossMake.Boss<Mono>("Mono", 6, null));

        /// <summary>The dog, the boss's first phase: idles, charges, digs throwing rocks; 6 energy.</summary>
        public static GameObject Perro => Shared("Perro", () => BossMake.Boss<Perro>("Perro", 6, Mono));

        public static LevelSetup PerroLevel
        {
            get { return s_perroLevel != null && s_perroLevel.Data != null ? s_perroLevel : (s_perroLevel = BossMake.Level()); }
        }
    }

    /// <summary>Makes the boss prefabs and its level.</summary>
    internal static class BossMake
    {
        /// <summary>A boss: its data (one vital body zone), animator, body volume and what its phase reads.</summary>
        internal static GameObject Boss<T>(string name, int energy, GameObject nextPhase) where T : Enemy
        {
            ZonaDeImpactoEnemyData zone = new ZonaDeImpactoEnemyData { m_malla = "cuerpo", m_energia = energy.ToString(), m_volumenDeColision = "cuerpo", m_isVital = "true" };
            EnemyData data = GameAssets.Asset<EnemyData>(name, d => d.SetData(new ZombieRawData
            {
                m_nombre = name,
                m_escala = "2",
                m_puntuacionAlMorir = "0",
                m_mallas = new MallaZombieData[0],
                m_zonasDeImpacto = new[] { zone },
                m_armas = new[] { new ArmasZombieData { m_zonasDeImpactoNecesariasParaDisparar = new ZonaDeImpactoNEcesariaParaDisparar[0] } },
                m_ia = new ZombiIAData { m_velocidad = "0", m_paradoBehaviourData = new IAZombieBehaviourData { m_puedeAtacar = "false" } },
                m_animaciones = new AnimationsZombie(),
                m_sonidos = new SonidosZombieRaw(),
                m_sonidosDeImpacto = new SonidosZombieData[0],
            }));
            data.m_ia.m_iniciarIaInmediatamente = true;
            LevelAssets l = GameAssets.Level;

            return GameAssets.Prefab(name, go =>
            {
                go.layer = LayerMask.NameToLayer("Enemies");
                go.AddComponent<Animator>();
                T boss = go.AddComponent<T>();
                boss.m_data = data;
                boss.m_currentIaData = data.m_ia;
                boss.m_inCinematicMode = new BoolReference { UseConstant = false, Variable = l.InCinematicMode };
                boss.m_isPause = new BoolReference { UseConstant = false, Variable = l.IsPaused };
                boss.m_enemyDeathEvent = l.EnemyDeath;
                boss.m_enemyDestroyedEvent = l.EnemyDestroyed;
                boss.m_props = new GameObject[0];
                boss.m_additionalPartsToFade = new Renderer[0];
                // The engine makes a serialized field's object even where no spawner fills it.
                boss.m_generador = (SpawnerInstance)RuntimeHelpers.GetUninitializedObject(typeof(SpawnerInstance));

                GameObject body = Child(go, "cuerpo", new Vector3(0f, 1f, 0f));
                BoxCollider box = body.AddComponent<BoxCollider>();
                box.size = new Vector3(2f, 2f, 2f);
                Child(body, "Mesh", Vector3.zero).AddComponent<MeshRenderer>();
                EnemyCollisionVolume volume;
                if (boss is Perro perro)
                {
                    PerroCollisionVolume v = body.AddComponent<PerroCollisionVolume>();
                    v.m_perro = perro;
                    v.m_changesEnergyBar = true;
                    volume = v;
                    perro.m_mono = nextPhase;
                    perro.m_meleeLayerMask = LayerMask.GetMask("Player");
                    perro.m_posicionIzquierdaInicioEstampida = new Vector3(-8f, 0f, 14f);
                    perro.m_posicionDerechaInicioEstampida = new Vector3(8f, 0f, 14f);
                    perro.m_posicionIzquierdaVueltaDespuesEstampida = new Vector3(-8f, 0f, 10f);
                    perro.m_posicionDerechaVueltaDespuesEstampida = new Vector3(8f, 0f, 10f);
                    perro.m_posicionDeDecision = new Vector3(0f, 0f, 14f);
                    perro.m_particulasAlCargar = Effect("PerroCarga");
                    perro.m_particulasPegadasAlModeloAlCargar = Effect("PerroCargaPegada");
                    perro.m_particulasAlAlcanzarAlJugador = Effect("PerroAlcanza");
                    perro.m_sonidoAlCargar = GameAssets.Sound("PerroCarga", 1f);
                    perro.m_roca = Projectile("Roca");
                    perro.m_originRoca = Child(go, "OrigenRoca", new Vector3(0f, 1f, -1f)).transform;
                }
                else
                {
                    Mono mono = (Mono)(Enemy)boss;
                    MonoCollisionVolume v = body.AddComponent<MonoCollisionVolume>();
                    v.m_mono = mono;
                    v.m_changesEnergyBar = true;
                    volume = v;
                    mono.m_calavera = Projectile("Calavera");
                    mono.m_origenCalvera = Child(go, "Mano", new Vector3(0.5f, 1.5f, 0f)).transform;
                    mono.m_posicionIzquierda = new Vector3(-6f, 0f, 14f);
                    mono.m_posicionDerecha = new Vector3(6f, 0f, 14f);
                    mono.m_rangoTiempoLanzarEscombro = new Vector2(1f, 2f);
                    mono.m_sonidoMuerte = GameAssets.Sound("MonoMuerte", 2f);
                }
                volume.m_enemy = boss;
                volume.m_zone = new ImpactZoneZombie(zone);
                volume.m_mesh = body.transform.GetChild(0).gameObject;
                boss.m_colliders = new Collider[] { box };
            });
        }

        /// <summary>The stage of the first level, its one wave the dog at 1 s; a boss level starts the player active.</summary>
        internal static LevelSetup Level()
        {
            LevelSetup first = GameAssets.Level1;
            LevelSetup setup = new LevelSetup
            {
                Data = Object.Instantiate(first.Data),
                Events = first.Events,
                CameraEvents = first.CameraEvents,
                Statistics = first.Statistics,
                Particles = first.Particles,
            };
            setup.Data.name = setup.Data.m_nombre = GameAssets.PerroLevelName;
            setup.Data.m_nivelDeJefe = true;
            setup.Data.m_objetivoDePuntuacionDeDestruccion = -1f;
            setup.Enemies = GameAssets.Asset<EnemyGenerator>(GameAssets.PerroLevelName + "Waves", g => g.SetData(new GeneradoresData
            {
                m_segundoInicial = "0",
                m_grupos = new[]
                {
                    new Grupo
                    {
                        m_nombre = "Jefe",
                        m_generadores = new[]
                        {
                            new Generador
                            {
                                m_nombre = "Perro", m_minuto = "0", m_segundo = "0", m_posicion = "0 0 14", m_tiempoParaVolverAEmpezar = "0",
                                m_generaEn = new GeneraEn { m_minuto = "0", m_segundo = "1", m_enemigo = "Enemigos/Perro.xml" },
                            },
                        },
                    },
                },
            }));
            SpawnerInstance spawner = setup.Enemies.m_groups[0].m_spawners[0];
            spawner.m_enemyPrefab = GameAssets.Perro;
            spawner.m_activadores = spawner.m_activadores ?? new string[0];
            spawner.m_desactivadores = spawner.m_desactivadores ?? new string[0];
            return setup;
        }

        /// <summary>A blank pooled effect.</summary>
        private static GameObject Effect(string name)
        {
            return GameAssets.Prefab(name, go =>
            {
                ParticleSystemInstance particles = go.AddComponent<ParticleSystemInstance>();
                particles.m_isPaused = GameAssets.Level.IsPaused;
                particles.m_childrenSystemsEmissionRates = new List<float>();
            });
        }

        /// <summary>A thrown rock or skull: a small sphere that hurts the player it reaches.</summary>
        private static GameObject Projectile(string name)
        {
            return GameAssets.Prefab(name, go =>
            {
                go.layer = 2;
                SphereCollider sphere = go.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 0.3f;
                go.AddComponent<MeshRenderer>();
                go.AddComponent<EnemyProyectile>();
            });
        }
    }
}
