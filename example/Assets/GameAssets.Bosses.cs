// The bosses' assets: world 1's pheasant (Faisan: two wings, head and body; it turns into the dog),
// world 2's woodcutter (Lenador), world 3's queen (on her towers, commanding her card soldiers,
// break-dancing with the king) and world 4's prince (celebrating, angry, perfumed), with what their
// states throw, drop and summon, and their levels.
using System.Collections.Generic;
using UnityEngine;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.Utils;
using PelvaNix.XMLSerialization.Events;
using static Example.LevelMake;

namespace Example
{
    public static partial class GameAssets
    {
        /// <summary>
        /// Each boss level is built under one of these names.
        /// </summary>
        public const string LenadorLevelName = "NivelLenador";
        public const string ReinaLevelName = "NivelReina";
        public const string PrincipeLevelName = "NivelPrincipe";

        private static LevelSetup s_lenadorLevel;
        private static LevelSetup s_reinaLevel;
        private static LevelSetup s_principeLevel;

        /// <summary>World 1's first phase: the pheasant; wings of 8, head of 6, body of 8.</summary>
        public static GameObject Faisan => Shared("Faisan", BossMake.Faisan);

        /// <summary>World 3's second phase: the queen commanding her card soldiers; a body of 650, then the break dance's 500.</summary>
        public static GameObject ReinaOrdenando => Shared("ReinaOrdenando", BossMake.ReinaOrdenando);

        /// <summary>World 2's boss level: the woodcutter, a scene object its wave's event brings in.</summary>
        public static LevelSetup LenadorLevel
        {
            // Rebuilt when nothing is cached or the cached setup's Data is null, so a setup
            // without Data is never returned; otherwise every call hands out the same setup.
            get { return s_lenadorLevel != null && s_lenadorLevel.Data != null ? s_lenadorLevel : (s_lenadorLevel = BossMake.LenadorLevel()); }
        }

        /// <summary>World 3's boss level: the queen on her towers, a scene object its wave's event brings in.</summary>
        public static LevelSetup ReinaLevel
        {
            // No boss prefab (null), because the queen is a scene object and the level's
            // ActivarJefe action brings her in.
            get { return s_reinaLevel != null && s_reinaLevel.Data != null ? s_reinaLevel : (s_reinaLevel = BossMake.Level(ReinaLevelName, 9, null, new EventActionRaw { m_type = "ActivarJefe" })); }
        }

        /// <summary>World 4's boss level: the prince in three phases, scene objects; its wave's event brings in the first.</summary>
        public static LevelSetup PrincipeLevel
        {
            get { return s_principeLevel != null && s_principeLevel.Data != null ? s_principeLevel : (s_principeLevel = BossMake.PrincipeLevel()); }
        }
    }

    internal static partial class BossMake
    {
        internal static LevelSetup PrincipeLevel()
        {
            // Like the queen's level, this passes no prefab: the first phase is the scene's and
            // comes in through ActivarJefe.
            LevelSetup setup = Level(GameAssets.PrincipeLevelName, 12, null, new EventActionRaw { m_type = "ActivarJefe" });
            // The columns the angry prince pulls out (found by name): three to swing, one to roll on.
            for (int i = 1; i <= 3; i++)
            {
                // x = i * 4 - 8 puts columna_01..03 at x -4, 0 and 4. The names and x values line
                // up with the angry prince's ColumnData entries, which stand at z 18 in front of
                // these at z 20.
                setup.Destructibles.Add(new KeyValuePair<string, Vector3>("columna_0" + i, new Vector3(i * 4f - 8f, 1.5f, 20f)));
            }
            // Shares its name with the rolling column's m_meshColumnName, so renaming one breaks
            // the pairing.
            setup.Destructibles.Add(new KeyValuePair<string, Vector3>("columna_rodante", new Vector3(0f, 1.5f, 24f)));
            return setup;
        }

        internal static LevelSetup FaisanLevel()
        {
            // The pheasant is built into the dog's level (PerroLevelName), since the dog is its
            // m_bossPerro.
            LevelSetup setup = Level(GameAssets.PerroLevelName, 3, GameAssets.Faisan);
            // The temple the pheasant lands on (found by name) and fires from until it is broken.
            setup.Destructibles.Add(new KeyValuePair<string, Vector3>("n3ds_momotaro_03_templo", new Vector3(6f, 0f, 16f)));
            return setup;
        }

        internal static GameObject Faisan()
        {
            // All four zones share this one builder; each volume's role comes from its own name.
            System.Func<GameObject, EnemyCollisionVolume> volume = Volume<FaisanCollisionVOlume, Faisan>((v, faisan) =>
            {
                v.m_faisan = faisan;
                v.m_changesEnergyBar = true;
                // The wings fill the bar; the head and body are followed apart (the body adds to it).
                v.m_isAlternative = !v.name.StartsWith("ala");
            });
            return Boss<Faisan>("Faisan", (go, f) =>
            {
                // The indices follow the order of the Zone arguments below (left wing, right wing,
                // head, body). Reordering the zones swaps these roles, and fewer than four volumes
                // throws. Inactive children are included (true).
                FaisanCollisionVOlume[] zones = go.GetComponentsInChildren<FaisanCollisionVOlume>(true);
                f.m_alaIzquierda = zones[0];
                f.m_alaDerecha = zones[1];
                f.m_cabeza = zones[2];
                f.m_cuerpo = zones[3];
                f.m_irHaciaArribaDuration = 1.5f;
                f.m_posicionInicial = new Vector3(0f, 2.39f, 16f);
                // Same x and z as the temple at (6, 0, 16), three units up, so the pheasant sits
                // on its top.
                f.m_posicionPosadoDelTemplo = new Vector3(6f, 3f, 16f);
                f.m_numeroDisparosTemplo = 3;
                f.m_posicionParaEmpezarBombardeo = new Vector3(0f, 6f, 30f);
                f.m_posicionFinalBombardeo = new Vector3(0f, 4f, -10f);
                f.m_proyectilesDeBombardeoPorSegundo = 4f;
                // This z range, 2 to 13.2, lies inside the bombing run, which goes from z 30 to z
                // -10.
                f.m_rangoZParaLanzarProyectiles = new Vector2(2f, 13.2f);
                f.m_posicionIzquierdaLanzamientoHuevos = new Vector3(-20f, 6f, 12f);
                f.m_posicionDerechaLanzamientoHuevos = new Vector3(20f, 6f, 12f);
                f.m_speedRotationToBombardear = 60f;
                // Two firing spots, mirrored at x -4 and x 4.
                f.m_posicionesDeDisparo = new[] { new Vector3(-4f, 4f, 14f), new Vector3(4f, 4f, 14f) };
                f.m_aparecerDesdeArribaDuration = 1f;
                f.m_gradosInicialesDerrumbe = 135f;
                f.m_bossPerro = GameAssets.Perro;
                f.m_bolasTemplo = Projectile<LinearEnemyProjectile>("BolaFuego");
                f.m_originBolaFuego = Child(go, "OrigenBola", new Vector3(0f, 2f, -1f)).transform;
                f.m_originHuevo = Child(go, "OrigenHuevo", new Vector3(0f, 0f, 0f)).transform;
                // The egg's target sits 6 units below the boss and 4 back along z.
                f.m_targetHuevo = Child(go, "DestinoHuevo", new Vector3(0f, -6f, -4f)).transform;
                f.m_huevo = Huevo();
                f.m_particulasBombardeoCagada = Cagada();
                f.m_originCagadas = Child(go, "OrigenCagadas", new Vector3(0f, -0.5f, 0f)).transform;
                GameObject shadow = Child(go, "Sombra", Vector3.zero);
                shadow.AddComponent<SpriteRenderer>();
                f.m_shadow = shadow.AddComponent<EnemyShadow>();
            },
                new Zone("ala_izquierda", 8, new Vector3(-2f, 2f, 0f), volume),
                new Zone("ala_derecha", 8, new Vector3(2f, 2f, 0f), volume),
                new Zone("cabeza", 6, new Vector3(0f, 3.5f, 0f), volume),
                new Zone("cuerpo", 8, new Vector3(0f, 1.5f, 0f), volume));
        }

        /// <summary>The egg the pheasant drops: it can be shot; when its time is up it opens and a chick comes out.</summary>
        private static GameObject Huevo()
        {
            return GameAssets.Prefab("HuevoFaisan", go =>
            {
                // On the Enemies layer, so the egg can be shot.
                go.layer = LayerMask.NameToLayer("Enemies");
                go.AddComponent<SphereCollider>().radius = 0.4f;
                HuevoFaisan egg = go.AddComponent<HuevoFaisan>();
                egg.m_lifetime = 4f;
                egg.m_isPause = Bool(GameAssets.Level.IsPaused);
                egg.m_mesh = Child(go, "Mesh", Vector3.zero);
                egg.m_mesh.AddComponent<MeshRenderer>();
                egg.m_particulasTrayecto = Effect("HuevoTrayecto");
                egg.m_particulasAterrizaje = Effect("HuevoAterrizaje");
                egg.m_particulasAlAbrirse = Effect("HuevoAbrirse");
                egg.m_particulasMorir = Effect("HuevoMorir");
                egg.m_sonidoMuerte = GameAssets.Sound("HuevoRomper", 0.5f);
                egg.m_sonidoAterrizaje = GameAssets.Sound("HuevoCaer", 0.5f);
                // Each egg carries the chick prefab it hatches.
                egg.m_enemyToSpawnGameObject = Pollito();
            });
        }

        /// <summary>The chick an egg hatches: walks up and grabs the player; one hit kills it, for 100 points.</summary>
        private static GameObject Pollito()
        {
            // The AI data is held as strings, like raw level data, so every value here is text.
            ZombiIAData ia = new ZombiIAData
            {
                m_velocidad = "2", m_velocidadAlCorrer = "3", m_detenerseAlRecibirDanyo = "false",
                m_agarrarBehaviourData = new IAZombieBehaviourData { m_puedeAtacar = "false", m_mirarAlJugador = "true", m_frameParaAgarrar = "30", m_distanciaParaAgarrar = "1.2", m_distanciaAgarrando = "0.8" },
            };
            // "100" is the chick's score, given as a string like the AI data.
            return Boss<Enemy>("Pollito", ia, "100", (go, chick) =>
            {
                // The chick starts in the level's grab state rather than a state of its own.
                chick.m_currentState = GameAssets.Level.GrabState;
                chick.m_data.m_sounds.m_sonidoMuerte = GameAssets.Sound("PollitoMuerte", 0.5f);
            }, new Zone("cuerpo", 1, new Vector3(0f, 0.5f, 0f), Volume<PollitoCollisionVolume, Enemy>((v, chick) => v.m_particulasMorir = Effect("PollitoMorir"))));
        }

        internal static LevelSetup LenadorLevel()
        {
            LevelSetup setup = Level(GameAssets.LenadorLevelName, 6, null, new EventActionRaw { m_type = "ActivarJefe" });
            // The three slices of the tree it cuts.
            for (int i = 0; i < 3; i++)
            {
                // Three slices stacked one unit apart, rodaja_00..02, at y 0.5, 1.5 and 2.5, with
                // x -4 and z 22.
                setup.Destructibles.Add(new KeyValuePair<string, Vector3>("rodaja_0" + i, new Vector3(-4f, 0.5f + i, 22f)));
            }
            return setup;
        }

        /// <summary>
        /// The woodcutter, inactive until its event: a body (its energy is the boss's own, 800) and a head; the axe it holds and
        /// throws, the tree it pulls out and launches, the missiles it shoots on the ground and flying.
        /// </summary>
        internal static GameObject Lenador()
        {
            System.Func<GameObject, EnemyCollisionVolume> volume = Volume<LenadorCollisionVOlume, Lenador>((v, lenador) =>
            {
                v.m_lenador = lenador;
                // Only the zone named exactly "cabeza" is the head. Every other zone counts as
                // body, and both kinds move the energy bar.
                v.m_isCabeza = v.name == "cabeza";
                v.m_isCuerpo = !v.m_isCabeza;
                v.m_changesEnergyBar = true;
            });
            return Boss<Lenador>("Lenador", (go, l) =>
            {
                // The pulled-out tree starts hidden, three units up, as a trigger carrying the
                // rolling projectile.
                l.m_arbolArrancado = Inactive(Child(go, "ArbolArrancado", new Vector3(0f, 3f, 0f)));
                ArbolRodandoProjectile rolling = l.m_arbolArrancado.AddComponent<ArbolRodandoProjectile>();
                rolling.m_gameIsPaused = GameAssets.Level.IsPaused;
                rolling.m_throwSound = GameAssets.Sound("ArbolLanzado", 0.5f);
                rolling.m_impactSound = GameAssets.Sound("ArbolImpacto", 0.5f);
                l.m_arbolArrancado.AddComponent<SphereCollider>().isTrigger = true;
                l.m_misiles = Inactive(Child(go, "Misil", new Vector3(0.5f, 2.5f, 0f), 2));
                l.m_misiles.AddComponent<EnemyProyectile>();
                l.m_misiles.AddComponent<SphereCollider>().isTrigger = true;
                l.m_hacha = Child(go, "Hacha", new Vector3(0.8f, 1.5f, 0f), 2);
                l.m_hacha.AddComponent<LinearEnemyProjectile>();
                l.m_hacha.AddComponent<SphereCollider>().isTrigger = true;
                // A volley fires between 3 and 6 missiles.
                l.m_rangoCantidadDeMisiles = new Vector2(3f, 6f);
                l.m_posicionesCaminando = new[] { new Vector3(-6f, 0f, 18f), new Vector3(6f, 0f, 18f), new Vector3(0f, 0f, 20f) };
                // The flying spots repeat the walking spots' x and z, 5 or 6 units higher.
                l.m_posicionesVolando = new[] { new Vector3(-6f, 5f, 18f), new Vector3(6f, 5f, 18f), new Vector3(0f, 6f, 20f) };
                l.m_sonidoVolar = GameAssets.Sound("LenadorVolar", 1f, false, true);
                l.m_leftJetPackOrientedPoint = Child(go, "JetPackIzquierdo", new Vector3(-0.5f, 2f, -0.5f)).transform;
                l.m_rightJetPackOrientedPoint = Child(go, "JetPackDerecho", new Vector3(0.5f, 2f, -0.5f)).transform;
                // Deactivated last, after every part is set up, so the woodcutter stays out of
                // play until its event turns it on.
                go.SetActive(false);
            },
                new Zone("cuerpo", 800, new Vector3(0f, 1.5f, 0f), volume),
                new Zone("cabeza", 50, new Vector3(0f, 3.5f, 0f), volume));
        }

        /// <summary>The queen on her towers (its towers are the scene's): only the particles, sounds and next phase are its own.</summary>
        internal static GameObject ReinaTorres()
        {
            return Boss<ReinaTorres>("ReinaTorres", (go, r) =>
            {
                // The queen's place on the middle tower's top, where the particles start and her next phase appears.
                r.m_fallParticlesOrigin = r.m_attackParticlesOrigin = r.m_idleParticlesOrigin = r.m_takeOffParticlesOrigin = r.m_landedParticlesOrigin
                    = Child(go, "Corona", new Vector3(0f, 6f, 20f)).transform;
                r.m_initialTOwerId = 1;
                r.m_attackZonesCount = 3;
                r.m_nextEnemy = GameAssets.ReinaOrdenando;
                // Building this phase reads Level1's data, so that data must be available here.
                r.m_orientationBreakDance = GameAssets.Level1.Data.m_normalCameraOrientation;
                // Left empty: the towers are the scene's, not part of this prefab.
                r.m_towers = new List<QueenTowerData>();
                go.SetActive(false);
            });
        }

        /// <summary>A card soldier: stands until its boss sends it to grab the player or to charge; 3 energy.</summary>
        private static GameObject Soldier<TListener>(string name, bool charger) where TListener : MonoBehaviour
        {
            // Both kinds of soldier share this one behaviour record. Only the ZombiIAData slot it
            // fills decides whether the soldier grabs or charges.
            IAZombieBehaviourData behaviour = new IAZombieBehaviourData
            {
                m_puedeAtacar = "false", m_mirarAlJugador = "true", m_frameParaAgarrar = "30", m_distanciaParaAgarrar = "1.2", m_distanciaAgarrando = "0.8",
                m_numeroDeArremetidas = "1 1", m_distanciaParaEmpezarACorrer = "8", m_frameParaGolpear = "20",
            };
            // Chargers run at 4 and use the arremeter data; grabbers run at 2 and use the agarrar
            // data. Both walk at 1.
            ZombiIAData ia = charger
                ? new ZombiIAData { m_velocidad = "1", m_velocidadAlCorrer = "4", m_detenerseAlRecibirDanyo = "false", m_arremeterBehaviourData = behaviour }
                : new ZombiIAData { m_velocidad = "1", m_velocidadAlCorrer = "2", m_detenerseAlRecibirDanyo = "false", m_agarrarBehaviourData = behaviour };
            return Boss<Enemy>(name, ia, "100", (go, enemy) =>
            {
                // Soldiers start in the Parado state and stand until the queen gives them another.
                enemy.m_currentState = Asset<ParadoEnemyState>("Parado");
                go.AddComponent<TListener>();
            }, new Zone("cuerpo", 3, new Vector3(0f, 1f, 0f), body => body.AddComponent<EnemyCollisionVolume>()));
        }

        /// <summary>
        /// The prince's dwarf: scared (Asustado), it walks up, runs about and leaves; shot down (3 energy), it plays its
        /// death and gets up again, three times.
        /// </summary>
        private static GameObject Enano<TListener>(string name) where TListener : MonoBehaviour
        {
            // The dwarf gets up three times, and its m_tiempoParaIrse is "20".
            ZombiIAData ia = new ZombiIAData
            {
                m_velocidad = "1", m_velocidadAlCorrer = "3", m_detenerseAlRecibirDanyo = "false",
                m_asustadoBehaviourData = new IAZombieBehaviourData { m_puedeAtacar = "false", m_numeroDeVecesALevantarse = "3", m_tiempoParaIrse = "20" },
            };
            return Boss<EnemyEnano>(name, ia, "100", (go, enano) =>
            {
                AsustadoEnemyState scared = Asset<AsustadoEnemyState>("Asustado");
                // The scared state watches only the Player layer.
                scared.m_layerMask = LayerMask.GetMask("Player");
                enano.m_currentState = scared;
                go.AddComponent<TListener>();
            }, new Zone("cuerpo", 3, new Vector3(0f, 1f, 0f), body => body.AddComponent<EnanoCollisionVolume>()));
        }

        internal static GameObject ReinaOrdenando()
        {
            return Boss<ReinaOrdenando>("ReinaOrdenando", (go, r) =>
            {
                // The queen's explosion reaches only the Enemies layer.
                r.m_explosionLayermask = LayerMask.GetMask("Enemies");
                r.m_commandingPosition = new Vector3(0f, 0f, 16f);
                r.m_soldiersRowDepthDisplacement = 2f;
                r.m_chargeSoldiersCount = 2;
                // Two grabbers, one for each of the two m_grabberRawPositions.
                r.m_grabSoldiersCount = 2;
                r.m_separationBetweenSoldiers = 2f;
                // This event's name matches the next phase's prefab name, ReinaBreakDance.
                r.m_changeStateEvent = "ReinaBreakDance";
                r.m_grabberRawPositions = new[] { new Vector3(-3f, 0f, 6f), new Vector3(3f, 0f, 6f) };
                // These are squared distances. The charge animation starts within about 2.45 units
                // (√6), and the charge damage lands within about 1.22 units (√1.5).
                r.m_squareDistanceToDoChargeAnimation = 6f;
                r.m_squareDistanceToDoChargeDamage = 1.5f;
                r.m_returnToCommandApparitionPosition = new Vector3(0f, 0f, 24f);
                r.m_endingPosition = new Vector3(0f, 0f, 16f);
                r.m_rangeTimeToInvokeSoldiers = new Vector2(2f, 4f);
                r.m_rangeTimeCommandChargers = new Vector2(3f, 5f);
                r.m_rangeTimeCommandChasers = new Vector2(3f, 5f);
                r.m_music = GameAssets.Sound("ReinaMusica", 30f, true, true);
                r.m_agarrarEnemyState = GameAssets.Level.GrabState;
                r.m_arremeterEnemyState = Asset<ArremeterEnemyState>("Arremeter");
                r.m_moverAUnPuntoEnemyState = Asset<MovementToTargetEnemyState>("MoverAUnPunto");
                r.m_grabSoldier = Soldier<CardSoldierListener>("SoldadoAgarra", false);
                r.m_chargeSoldiers = Soldier<CardSoldierListener>("SoldadoCarga", true);
                r.m_gamestats = GameAssets.GameStats;
                // The break dance phase is built anew with each ReinaOrdenando build and follows
                // this phase.
                r.m_nextEnemy = ReinaBreakDance();
                // The burst mesh hangs under the boss's first child and starts hidden. The body
                // volume is looked up with inactive children included, and it receives the mesh.
                GameObject burst = Child(go.transform.GetChild(0).gameObject, "Reventada", Vector3.zero);
                burst.AddComponent<MeshRenderer>();
                burst.SetActive(false);
                go.GetComponentInChildren<ReinaOrdenandoCollisionVolume>(true).m_meshReventada = burst;
            }, new Zone("cuerpo", 650, new Vector3(0f, 1f, 0f), Volume<ReinaOrdenandoCollisionVolume, ReinaOrdenando>((v, reina) => v.m_enemyreina = reina)));
        }

        private static GameObject ReinaBreakDance()
        {
            return Boss<ReinaBreakDance>("ReinaBreakDance", (go, r) =>
            {
                r.m_musicFile = GameAssets.Sound("ReinaBreakMusica", 30f, true, true);
                r.m_introMusicFile = GameAssets.Sound("ReinaBreakIntro", 2f, true);
                r.m_posicionReyBailando = new Vector3(-2f, 0f, 14f);
                r.m_posicionReinaBailando = new Vector3(2f, 0f, 14f);
                r.m_frameGolpearAlRey = 15;
                r.m_maxDancingAnimationTimeScale = 1.5f;
                r.m_kingGoUpSpeed = 20f;
                r.m_kingGoDownSpeed = 10f;
                r.m_kingTimeToAppearOnTarget = 1f;
                r.m_kingObject = GameAssets.Prefab("ReyBreak", king =>
                {
                    king.AddComponent<Animator>();
                    king.AddComponent<ReyBreak>().m_isPause = Bool(GameAssets.Level.IsPaused);
                    // Hurts the player it lands on.
                    king.AddComponent<BoxCollider>().isTrigger = true;
                    king.AddComponent<_ZombiePanicInWonderland.Scripts.Entities.Enemies.KingDamageComponent>();
                });
            }, new Zone("cuerpo", 500, new Vector3(0f, 1f, 0f), Volume<ReinaBreakCollisionVolume, ReinaBreakDance>((v, reina) => v.m_reina = reina)));
        }

        /// <summary>The prince's first phase (a scene object): celebrates, kisses, kicks the dwarves at the player, throws them from the balconies.</summary>
        internal static GameObject PrincipeCelebracion()
        {
            return Boss<PrincipeCelebracion>("PrincipeCelebracion", (go, p) =>
            {
                p.m_explosionMask = LayerMask.GetMask("Enemies");
                p.m_propBeso = Prop(go, "Beso", new Vector3(0f, 1.5f, -0.5f));
                p.m_propEnanoManoDerecha = Prop(go, "EnanoManoDerecha", new Vector3(0.6f, 1.5f, 0f));
                p.m_propEnanoManoIzquierda = Prop(go, "EnanoManoIzquierda", new Vector3(-0.6f, 1.5f, 0f));
                p.m_actorChutable = Projectile<EnemyProyectile>("EnanoChutado");
                p.m_orientacionCamaraInicial = "camara_por_defecto";
                p.m_balconIzquierdaPosicionx = -6f;
                p.m_balconDerechaPosicionx = 6f;
                p.m_globalGameStats = GameAssets.GameStats;
                // Two dwarves of their own names (the prince tells them apart by name).
                p.m_enanosAlNacer = new List<PrincipeCelebracion.EnanoAlNacerInfo>();
                // x = i * 8 - 4 places Enano1 at x -4 and Enano2 at x 4, both at z 14. Each gets
                // its own prefab under its own name.
                for (int i = 0; i < 2; i++)
                {
                    p.m_enanosAlNacer.Add(new PrincipeCelebracion.EnanoAlNacerInfo
                    {
                        m_prefab = Enano<_ZombiePanicInWonderland.Scripts.Entities.Enemies.Bosses.DwarveListener>("Enano" + (i + 1)),
                        m_position = new Vector3(i * 8f - 4f, 0f, 14f),
                    });
                }
                // Starts inactive until its wave's event brings it in.
                go.SetActive(false);
            }, new Zone("cuerpo", 300, new Vector3(0f, 1f, 0f), Volume<PrincipeCelebracionCollisionVolume, PrincipeCelebracion>((v, principe) => v.m_principe = principe)));
        }

        /// <summary>The prince's second phase (a scene object, inactive until the first dies): pulls out three columns and swings them, then rolls on the fourth.</summary>
        internal static GameObject PrincipeEnfadado()
        {
            return Boss<PrincipeEnfadado>("PrincipeEnfadado", (go, p) =>
            {
                p.m_columnProp = Inactive(Child(go, "ColumnaEnMano", new Vector3(0f, 1.5f, 0f)));
                // The column the prince holds is also the rolling column enemy, which points back
                // to its prince.
                p.m_rollingColumnEnemy = p.m_columnProp.AddComponent<RollingColumnEnemy>();
                p.m_rollingColumnEnemy.m_principeEnfadado = p;
                p.m_columnProp.AddComponent<BoxCollider>().isTrigger = true;
                // Child 1 must hold an EnemyCollisionVolume (the second Zone below is
                // vol_columna); otherwise the next line fails on null.
                p.m_volumeColumn = go.transform.GetChild(1).GetComponent<EnemyCollisionVolume>();
                p.m_volumeColumn.gameObject.SetActive(false);
                // The null first entry puts column i at m_columns[i] for i = 1..3, in step with
                // columna_01..03. Any code that walks from index 0 meets the null.
                p.m_columns = new List<ColumnData> { null };
                for (int i = 1; i <= 3; i++)
                {
                    p.m_columns.Add(new ColumnData
                    {
                        m_position = new Vector3(i * 4f - 8f, 0f, 18f),
                        m_meshColumnName = "columna_0" + i,
                        m_takeColumnFrame = 40f,
                        m_attackHideColumnFrame = 50f,
                        m_takeColumnEventName = "Enfadado_Coger_Columna_0" + i,
                        m_meleeAttack = Melee("Columna" + i, 6f),
                        m_death = new DeathWithColumn { m_frameToHideColumn = 20f, m_particles = Effect("ColumnaRota"), m_sound = GameAssets.Sound("ColumnaRota", 1f) },
                    });
                }
                // Stands at z 22, in front of the scene's columna_rodante at z 24.
                p.m_rollingColumn = new RollingCollumn
                {
                    m_position = new Vector3(0f, 0f, 22f),
                    m_damageRadius = 2f,
                    m_takeColumnFrame = 45f,
                    m_meshName = "columna",
                    m_rollingParticles = Effect("ColumnaRodando"),
                    m_rollingSound = GameAssets.Sound("ColumnaRodando", 2f, false, true),
                    m_meshColumnName = "columna_rodante",
                    m_takeColumnEventName = "Enfadado_Coger_Columna_Rodante",
                    m_startRollingForwardsEventName = "Enfadado_Rodar_Adelante",
                    m_startRollingBackwardsEventName = "Enfadado_Rodar_Atras",
                    m_minDistanceToDodge = 1f,
                    m_maxDistanceToDodge = 4f,
                    m_death = new DeathWithColumn { m_frameToHideColumn = 20f, m_particles = Effect("ColumnaRota"), m_sound = GameAssets.Sound("ColumnaRota", 1f) },
                };
                // The boss must already carry an Animator; this assigns it the controller with the
                // rolling states.
                go.GetComponent<Animator>().runtimeAnimatorController = EnfadadoController();
                p.m_meleeAttack = Melee("Puñetazo", 4f);
                // An empty array, not null.
                p.m_blockingEnemies = new Enemy[0];
                p.m_meleeLayerMask = LayerMask.GetMask("Player");
                p.m_besoProp = Prop(go, "Beso", new Vector3(0f, 1.5f, -0.5f));
                p.m_perfumeProp = Inactive(Child(go, "Perfume", new Vector3(0.5f, 1.5f, 0f)));
                go.SetActive(false);
            }, new Zone("cuerpo", 300, new Vector3(0f, 1f, 0f), Enfadado(true)), new Zone("vol_columna", 250, new Vector3(0f, 1.5f, -1f), Enfadado(false)));
        }

        /// <summary>
        /// The angry prince's rolling states: pulling out the fourth column ("Arrancar" with CurrentColumn 4), he climbs it
        /// and, leaving the climb, turns to roll along it (PrinceRollingAnimationBehaviour); then he rolls.
        /// </summary>
        private static RuntimeAnimatorController EnfadadoController()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.name = "PrincipeEnfadado";
            controller.StandInAddState("Parar", AnimationClip.StandInCreate("Parar", 1f));
            // From Arrancar, this moves to SubirColumna at once (exit time 0) when CurrentColumn
            // equals 4, the rolling column. Columns 1 to 3 never take this transition.
            StateTransition climb = Asset<StateTransition>("SubirColumna");
            climb.m_next = "SubirColumna";
            climb.m_exitTime = 0f;
            climb.m_parameter = "CurrentColumn";
            climb.m_value = 4;
            controller.StandInAddState("Arrancar", AnimationClip.StandInCreate("Arrancar", 2.667f), climb);
            // SubirColumna leads on to Rodar. The turn behaviour runs as the climb is left
            // (m_atExit).
            StateTransition roll = Asset<StateTransition>("Rodar");
            roll.m_next = "Rodar";
            PrinceRollingAnimationBehaviour turn = Asset<PrinceRollingAnimationBehaviour>("GirarAlSubir");
            turn.m_atExit = true;
            controller.StandInAddState("SubirColumna", AnimationClip.StandInCreate("SubirColumna", 3.17f), turn, roll);
            controller.StandInAddState("Rodar", AnimationClip.StandInCreate("Rodar", 1f), Asset<PrinceRollingAnimationBehaviour>("Rodando"));
            return controller;
        }

        /// <summary>
        /// Only the body zone passes true. The column volume's 250 energy never moves the bar.
        /// </summary>
        private static System.Func<GameObject, EnemyCollisionVolume> Enfadado(bool changesBar)
        {
            return Volume<PrincipeEnfadadoCollisionVolume, PrincipeEnfadado>((v, principe) =>
            {
                v.m_principe = principe;
                v.m_changesEnergyBar = changesBar;
            });
        }

        /// <summary>
        /// The name fills every asset and event name. For example, Melee("Columna1", 6f) uses the
        /// effect and sound "GolpeColumna1" and the events "Enfadado_Empieza_Columna1" and
        /// "Enfadado_Golpea_Columna1". The hit and its particles both come at frame 30, within 2
        /// units, with a radius of 2.5.
        /// </summary>
        private static MeleeAttack Melee(string name, float runDistance)
        {
            return new MeleeAttack
            {
                m_runDistance = runDistance, m_attackDistance = 2f, m_damageRadius = 2.5f, m_attackFrame = 30f, m_attackParticleFrame = 30f,
                m_attackParticles = Effect("Golpe" + name), m_attackSound = GameAssets.Sound("Golpe" + name, 0.5f),
                m_startEvent = "Enfadado_Empieza_" + name, m_attackEventName = "Enfadado_Golpea_" + name,
            };
        }

        /// <summary>The prince's last phase (a scene object, inactive until the second dies): runs, kisses, throws dwarves like a machine gun and as a ball.</summary>
        internal static GameObject PrincipePerfume()
        {
            return Boss<PrincipePerfume>("PrincipePerfume", (go, p) =>
            {
                // Both machine-gun dwarves share this one effect object.
                GameObject marching = Effect("EnanoAmetralladora");
                p.m_dwarvesForDwarfsMachineGun = new List<MachineGunDwarf>
                {
                    new MachineGunDwarf(marching) { m_position = new Vector3(-8f, 0f, 16f) },
                    new MachineGunDwarf(marching) { m_position = new Vector3(8f, 0f, 16f) },
                };
                // Both ball entries share this one dwarf prefab. Its listener is pointed at the
                // prefab's own Enemy component.
                GameObject ballDwarf = Enano<EnanoBolaListener>("EnanoBola");
                ballDwarf.GetComponent<EnanoBolaListener>().m_enemy = ballDwarf.GetComponent<Enemy>();
                p.m_dwarvesForDwarfsBall = new List<MachineGunDwarf>
                {
                    new MachineGunDwarf(ballDwarf) { m_position = new Vector3(-3f, 0f, 15f) },
                    new MachineGunDwarf(ballDwarf) { m_position = new Vector3(3f, 0f, 15f) },
                };
                p.m_bolaEnanosProp = Prop(go, "BolaEnanos", new Vector3(0f, 2.5f, 0f));
                p.m_besoProp = Prop(go, "Beso", new Vector3(0f, 1.5f, -0.5f));
                p.m_enanoProp = Projectile<EnemyProyectile>("EnanoLanzado");
                p.m_perfumeProp = Inactive(Child(go, "Perfume", new Vector3(0.5f, 1.5f, 0f)));
                go.SetActive(false);
            }, new Zone("cuerpo", 400, new Vector3(0f, 1f, 0f), Volume<PrincipePerfumeVOlumeCOllision, PrincipePerfume>((v, principe) => v.m_principe = principe)));
        }

        /// <summary>A prop the boss holds and throws copies of: inactive, a small sphere that hurts the player it reaches.</summary>
        private static GameObject Prop(GameObject boss, string name, Vector3 position)
        {
            GameObject go = Inactive(Child(boss, name, position, 2));
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<EnemyProyectile>();
            return go;
        }

        /// <summary>
        /// Deactivates the object and returns it, so it can wrap a Child(...) call in place.
        /// </summary>
        private static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        private static GameObject Cagada()
        {
            return GameAssets.Prefab("CagadaFaisan", go =>
            {
                go.layer = 2;
                SphereCollider sphere = go.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = 0.3f;
                CagadaFaisan drop = go.AddComponent<CagadaFaisan>();
                drop.m_speed = 10f;
                drop.m_sonidoImpactoProyectil = GameAssets.Sound("CagadaImpacto", 0.5f);
                drop.m_particulasProyectil = Effect("CagadaTrayecto");
                // It bursts through its explosion's object, which hurts the player within a metre; its own blast covers no layer.
                drop.m_particulasProyectilDestruido = Effect("CagadaExplota");
                drop.m_particulasProyectilDestruido.AddComponent<CagadaFaisanExplosion>().m_layer = LayerMask.GetMask("Player");
            });
        }
    }
}
