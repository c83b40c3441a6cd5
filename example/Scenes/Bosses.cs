// The boss levels: each a level scene (LevelScene.Build) with the bosses' energy panels and the
// scene objects the boss finds or is given: world 1's "NivelPerro" (the pheasant as the one wave,
// its temple); world 2's "NivelLenador" (the woodcutter, its trees), world 3's "NivelReina" (the
// queen, her three towers) and world 4's "NivelPrincipe" (the prince's three phases, his columns),
// each boss waiting in the scene until its wave's event (ActivarJefe) brings it in.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Entities.Enemies;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Utils;
using Velberen.Plugins.Utils;
using static Example.Scenes;

namespace Example
{
    /// <summary>Builds the boss level scenes.</summary>
    internal static class BossScenes
    {
        public static void BuildPerroLevel()
        {
            LevelScene.Build(GameAssets.PerroLevel);
            Panels("Faisan", "Perro", "Mono");
        }

        public static void BuildLenadorLevel()
        {
            LevelScene.Build(GameAssets.LenadorLevel);
            Panels("Lenador");
            // The level object as this scene names it (the cut slice's animation event finds it).
            GameObject managers = Object.FindObjectOfType<LevelManager>().gameObject;
            managers.name = "Dorothy3_Managers";

            GameObject lenador = Object.Instantiate(BossMake.Lenador(), new Vector3(0f, 0f, 18f), Quaternion.identity);
            lenador.name = "Lenador";
            Lenador boss = lenador.GetComponent<Lenador>();
            boss.m_managerProyectiles = managers.GetComponent<ProjectilesManager>();
            boss.m_arbolArrancable1 = LevelMake.Child(new GameObject("Arboles"), "ArbolArrancable1", new Vector3(-8f, 0f, 16f));
            boss.m_arbolArrancable2 = LevelMake.Child(boss.m_arbolArrancable1.transform.parent.gameObject, "ArbolArrancable2", new Vector3(8f, 0f, 16f));

            // The tree it cuts: three slices, each a destructible of the level.
            GameObject tree = Inactive("ArbolTalable");
            tree.transform.position = new Vector3(-4f, 0f, 22f);
            ArbolTalable talable = tree.AddComponent<ArbolTalable>();
            talable.m_lenador = boss;
            talable.m_rodaja = BossMake.Projectile<RodajaLenador>("RodajaLenador");
            talable.m_offsetRodaja = new Vector3(0f, 0f, -1f);
            talable.m_rodajas = new List<DestructibleElement>();
            for (int i = 0; i < 3; i++)
            {
                talable.m_rodajas.Add(GameObject.Find("rodaja_0" + i).GetComponent<DestructibleElement>());
            }
            boss.m_arbolTalable = talable;
            tree.SetActive(true);

            // Its animator: each cut is a state whose exit throws the slice; the states follow
            // each other at their clips' end, and the last goes back to idle.
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.name = "Lenador";
            controller.StandInAddState("Idle", AnimationClip.StandInCreate("Idle", 1f));
            string[] cuts = { "Talar", "Talar2", "Talar3" };
            float[] lengths = { 1.7f, 1.367f, 1.767f };
            for (int i = 0; i < cuts.Length; i++)
            {
                StateTransition next = ScriptableObject.CreateInstance<StateTransition>();
                next.m_next = i + 1 < cuts.Length ? cuts[i + 1] : "Idle";
                controller.StandInAddState(cuts[i], AnimationClip.StandInCreate(cuts[i], lengths[i]), ScriptableObject.CreateInstance<OnTalarRodaja>(), next);
            }
            lenador.GetComponent<Animator>().runtimeAnimatorController = controller;
            Object.FindObjectOfType<EventManager>().m_levelBoss = lenador;
        }

        public static void BuildReinaLevel()
        {
            LevelScene.Build(GameAssets.ReinaLevel);
            Panels("Reina");
            // The level object as this scene names it (the commanding queen finds it).
            GameObject managers = Object.FindObjectOfType<LevelManager>().gameObject;
            managers.name = "Alicia3_Managers";

            GameObject queen = Object.Instantiate(BossMake.ReinaTorres());
            queen.name = "ReinaTorres";
            ReinaTorres reina = queen.GetComponent<ReinaTorres>();
            // Three towers, left (0), middle (1) and right (2): each with its hit volume, its
            // camera, the jumps into it from the other two and an attack on each of the three zones.
            List<Collider> volumes = new List<Collider>();
            for (int id = 0; id < 3; id++)
            {
                GameObject mesh = Inactive("Torre" + id);
                mesh.transform.position = new Vector3((id - 1) * 6f, 0f, 20f);
                GameObject body = LevelMake.Child(mesh, "vol_torre" + id, new Vector3(0f, 3f, 0f), LayerMask.NameToLayer("Enemies"));
                BoxCollider box = body.AddComponent<BoxCollider>();
                box.size = new Vector3(2f, 6f, 2f);
                ReinaTorreCollisionVolume volume = body.AddComponent<ReinaTorreCollisionVolume>();
                volume.m_reina = reina;
                volume.m_towerId = id;
                volume.m_enemy = reina;
                volume.m_zone = new ImpactZoneZombie(new ZonaDeImpactoEnemyData { m_malla = body.name, m_energia = "100", m_volumenDeColision = body.name, m_isVital = "false" });
                volume.m_mesh = LevelMake.Child(body, "Mesh", Vector3.zero);
                volume.m_mesh.AddComponent<MeshRenderer>();
                volume.m_particulasAlSpawnear = LevelMake.Effect("TorreAparece");
                volume.m_sonidoReventar = GameAssets.Sound("TorreRevienta", 1f);
                volumes.Add(box);
                QueenTowerData tower = new QueenTowerData
                {
                    m_id = id,
                    m_volume = volume,
                    m_mesh = mesh,
                    m_particulasCaerSuelo = LevelMake.Effect("TorreCae"),
                    m_camara = "camara_torre_0" + id,
                    m_eventoAlDestruirse = "TorreDestruida" + id,
                    m_eventoCambioEstado = "ReinaOrdenando",
                    m_meshDestruida = LevelMake.Effect("TorreDestruida"),
                    m_frameParticulasAlCaerAlSuelo = 30f,
                    m_transiciones = new List<TransicionQueenTower>(),
                    m_ataques = new List<AtaqueQueenTower>(),
                };
                for (int from = 0; from < 3; from++)
                {
                    if (from != id)
                    {
                        tower.m_transiciones.Add(new TransicionQueenTower
                        {
                            m_desde = from, m_frameParticulasSaltar = 20f, m_frameParticulasSaltarAlSerDestruido = 20f, m_tiempoAnimacionCambio = 2f,
                            m_frameParticulasAterrizar = 80f, m_frameParticulasAterrizarAlSerDestruido = 45f, m_tiempoAnimacionCambioAlSerDestruido = 2.5f,
                        });
                    }
                    tower.m_ataques.Add(new AtaqueQueenTower { m_zona = from, m_frameDeAtaque = 45f, m_particulasDeAtaque = reina.m_attackParticles, m_particulasDeImpacto = reina.m_impactCoreParticles });
                }
                reina.m_towers.Add(tower);
                mesh.SetActive(true);
            }
            reina.m_colliders = volumes.ToArray();
            Object.FindObjectOfType<EventManager>().m_levelBoss = queen;
        }

        public static void BuildPrincipeLevel()
        {
            LevelScene.Build(GameAssets.PrincipeLevel);
            Panels("Principe");
            CameraOrientation camera = Object.FindObjectOfType<CameraOrientation>();
            // The columns stand indestructible until the angry prince pulls each out.
            foreach (string column in new[] { "columna_01", "columna_02", "columna_03", "columna_rodante" })
            {
                GameObject.Find(column).GetComponent<DestructibleElement>().m_parameters.m_indestructible = true;
            }
            // The three phases wait in the scene, each activating the next when it dies.
            GameObject perfume = Object.Instantiate(BossMake.PrincipePerfume(), new Vector3(0f, 0f, 16f), Quaternion.identity);
            GameObject enfadado = Object.Instantiate(BossMake.PrincipeEnfadado(), new Vector3(0f, 0f, 16f), Quaternion.identity);
            GameObject celebracion = Object.Instantiate(BossMake.PrincipeCelebracion(), new Vector3(0f, 0f, 16f), Quaternion.identity);
            enfadado.GetComponent<PrincipeEnfadado>().m_nextEnemy = perfume;
            enfadado.GetComponent<PrincipeEnfadado>().m_cameraOrientation = camera;
            celebracion.GetComponent<PrincipeCelebracion>().m_principeEnfadado = enfadado;
            celebracion.GetComponent<PrincipeCelebracion>().m_cameraOrientation = camera;
            Object.FindObjectOfType<EventManager>().m_levelBoss = celebracion;
        }

        /// <summary>The bosses' energy panels ("(boss)EnergyPanel", six points each) under the controller the bosses show them through.</summary>
        private static void Panels(params string[] bosses)
        {
            GameObject root = Inactive("BossesEnergyUI");
            GameObject layer = Child(root, "Panels");
            foreach (string boss in bosses)
            {
                GameObject go = Child(layer, boss + "EnergyPanel");
                BossEnergyPanel panel = go.AddComponent<BossEnergyPanel>();
                panel.m_hideWhenNoMoreEnergy = true;
                Image[] points = new Image[6];
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = Child(go, "Point" + i).AddComponent<Image>();
                    Child(points[i].gameObject, "White").AddComponent<Image>();
                }
                GameAssets.Set(panel, "m_energyPoints", points);
                go.SetActive(false);
            }
            UIBossesEnergyController controller = root.AddComponent<UIBossesEnergyController>();
            controller.m_panelLayerController = layer.AddComponent<UIPanelLayerController>();
            controller.m_showsScreenOnInit = false;
            root.SetActive(true);
        }
    }

    /// <summary>
    /// An animator graph's transition at the state's exit time to the next state: the animator
    /// stand-in has no graph, so a scene's controller adds this behaviour where a clip leads on.
    /// </summary>
    public class StateTransition : StateMachineBehaviour
    {
        public string m_next;

        /// <summary>When the state is left: 1 at its clip's end, 0 at once.</summary>
        public float m_exitTime = 1f;

        /// <summary>The transition's condition, if any: the integer parameter that must hold m_value.</summary>
        public string m_parameter;
        public int m_value;

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (stateInfo.normalizedTime >= m_exitTime && (m_parameter == null || animator.GetInteger(m_parameter) == m_value))
            {
                animator.Play(m_next, layerIndex);
            }
        }
    }
}
