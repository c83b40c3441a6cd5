// The bosses' assets: world 1's pheasant (Faisan: two wings, head and body; it turns into the dog),
// and world 2's woodcutter (Lenador), with what their states throw and drop, and their levels.
using System.Collections.Generic;
using UnityEngine;
using Velberen.ZPIW;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.Utils;
using PelvaNix.XMLSerialization.Events;
using static Example.LevelMake;

namespace Example
{
    public static partial class GameAssets
    {
        public const string LenadorLevelName = "NivelLenador";

        private static LevelSetup s_lenadorLevel;

        /// <summary>World 1's first phase: the pheasant; wings of 8, head of 6, body of 8.</summary>
        public static GameObject Faisan => Shared("Faisan", BossMake.Faisan);

        /// <summary>World 2's boss level: the woodcutter, a scene object its wave's event brings in.</summary>
        public static LevelSetup LenadorLevel
        {
            get { return s_lenadorLevel != null && s_lenadorLevel.Data != null ? s_lenadorLevel : (s_lenadorLevel = BossMake.LenadorLevel()); }
        }
    }

    internal static partial class BossMake
    {
        internal static LevelSetup FaisanLevel()
        {
            LevelSetup setup = Level(GameAssets.PerroLevelName, 3, GameAssets.Faisan);
            // The temple the pheasant lands on (found by name) and fires from until it is broken.
            setup.Destructibles.Add(new KeyValuePair<string, Vector3>("n3ds_momotaro_03_templo", new Vector3(6f, 0f, 16f)));
            return setup;
        }

        internal static GameObject Faisan()
        {
            System.Func<GameObject, EnemyCollisionVolume> volume = body =>
            {
                FaisanCollisionVOlume v = body.AddComponent<FaisanCollisionVOlume>();
                v.m_faisan = body.transform.parent.GetComponent<Faisan>();
                v.m_changesEnergyBar = true;
                v.m_isAlternative = true;
                return v;
            };
            return Boss<Faisan>("Faisan", (go, f) =>
            {
                FaisanCollisionVOlume[] zones = go.GetComponentsInChildren<FaisanCollisionVOlume>(true);
                f.m_alaIzquierda = zones[0];
                f.m_alaDerecha = zones[1];
                f.m_cabeza = zones[2];
                f.m_cuerpo = zones[3];
                f.m_irHaciaArribaDuration = 1.5f;
                f.m_posicionInicial = new Vector3(0f, 2.39f, 16f);
                f.m_posicionPosadoDelTemplo = new Vector3(6f, 3f, 16f);
                f.m_numeroDisparosTemplo = 3;
                f.m_posicionParaEmpezarBombardeo = new Vector3(0f, 6f, 30f);
                f.m_posicionFinalBombardeo = new Vector3(0f, 4f, -10f);
                f.m_proyectilesDeBombardeoPorSegundo = 4f;
                f.m_rangoZParaLanzarProyectiles = new Vector2(2f, 14f);
                f.m_posicionIzquierdaLanzamientoHuevos = new Vector3(-20f, 6f, 12f);
                f.m_posicionDerechaLanzamientoHuevos = new Vector3(20f, 6f, 12f);
                f.m_speedRotationToBombardear = 60f;
                f.m_posicionesDeDisparo = new[] { new Vector3(-4f, 4f, 14f), new Vector3(4f, 4f, 14f) };
                f.m_aparecerDesdeArribaDuration = 1f;
                f.m_gradosInicialesDerrumbe = 135f;
                f.m_particulasAlChocarContraELSuelo = Effect("FaisanChoque");
                f.m_particulasPolvoSueloAlVolar = Effect("FaisanPolvo");
                f.m_particulasAlMutar = Effect("FaisanMutar");
                f.m_sonidoChocarSuelo = GameAssets.Sound("FaisanChoque", 1f);
                f.m_bossPerro = GameAssets.Perro;
                f.m_bolasTemplo = Projectile<LinearEnemyProjectile>("BolaFuego");
                f.m_originBolaFuego = Child(go, "OrigenBola", new Vector3(0f, 2f, -1f)).transform;
                f.m_originHuevo = Child(go, "OrigenHuevo", new Vector3(0f, 0f, 0f)).transform;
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

        /// <summary>The egg the pheasant drops: it can be shot; when its time is up it opens (a blank hatchling).</summary>
        private static GameObject Huevo()
        {
            return GameAssets.Prefab("HuevoFaisan", go =>
            {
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
                egg.m_enemyToSpawnGameObject = Effect("Pollito");
            });
        }

        internal static LevelSetup LenadorLevel()
        {
            LevelSetup setup = Level(GameAssets.LenadorLevelName, 6, null, new EventActionRaw { m_type = "ActivarJefe" });
            // The three slices of the tree it cuts.
            for (int i = 0; i < 3; i++)
            {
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
            System.Func<GameObject, EnemyCollisionVolume> volume = body =>
            {
                LenadorCollisionVOlume v = body.AddComponent<LenadorCollisionVOlume>();
                v.m_lenador = body.transform.parent.GetComponent<Lenador>();
                v.m_isCabeza = body.name == "cabeza";
                v.m_isCuerpo = !v.m_isCabeza;
                v.m_changesEnergyBar = true;
                v.m_sonidoReventar = GameAssets.Sound("LenadorCabeza", 1f);
                return v;
            };
            return Boss<Lenador>("Lenador", (go, l) =>
            {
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
                l.m_rangoCantidadDeMisiles = new Vector2(3f, 6f);
                l.m_posicionesCaminando = new[] { new Vector3(-6f, 0f, 18f), new Vector3(6f, 0f, 18f), new Vector3(0f, 0f, 20f) };
                l.m_posicionesVolando = new[] { new Vector3(-6f, 5f, 18f), new Vector3(6f, 5f, 18f), new Vector3(0f, 6f, 20f) };
                l.m_sonidoMorir = GameAssets.Sound("LenadorMorir", 2f);
                l.m_sonidoDespegar = GameAssets.Sound("LenadorDespegar", 1f);
                l.m_sonidoVolar = GameAssets.Sound("LenadorVolar", 1f, false, true);
                l.m_sonidoRugir = GameAssets.Sound("LenadorRugir", 1f);
                l.m_sonidoAterrizado = GameAssets.Sound("LenadorAterrizado", 0.5f);
                l.m_sonidoAterrizar = GameAssets.Sound("LenadorAterrizar", 0.5f);
                l.m_sonidoFinDisparoDeMisiles = GameAssets.Sound("LenadorFinMisiles", 0.5f);
                l.m_particulasMorir = Effect("LenadorMorir");
                l.m_particulasArrancarArbol = Effect("ArrancarArbol");
                l.m_particulasAlCortarArbol = Effect("CortarArbol");
                l.m_particulasAlAparecerArbol = Effect("AparecerArbol");
                l.m_particulasAlAterrizar = Effect("LenadorAterrizar");
                l.m_particulasDelJetPack = Effect("JetPack");
                l.m_particulasExplotarCuerpo = Effect("LenadorExplotar");
                l.m_leftJetPackOrientedPoint = Child(go, "JetPackIzquierdo", new Vector3(-0.5f, 2f, -0.5f)).transform;
                l.m_rightJetPackOrientedPoint = Child(go, "JetPackDerecho", new Vector3(0.5f, 2f, -0.5f)).transform;
                go.SetActive(false);
            },
                new Zone("cuerpo", 800, new Vector3(0f, 1.5f, 0f), volume),
                new Zone("cabeza", 50, new Vector3(0f, 3.5f, 0f), volume));
        }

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
                drop.m_particulasProyectilDestruido = Effect("CagadaExplota");
                drop.m_radioDeExplosion = 1f;
                drop.m_layermask = LayerMask.GetMask("Player");
            });
        }
    }
}
