// The small editor and debug helpers, run as their inspector buttons or the frame loop run them.
using System.Collections.Generic;
using System.Linq;
using _ZombiePanicInWonderland.Scripts.Utils.XMLSerialization.SceneLayer;
using PelvaNix;
using PelvaNix.Managers;
using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so these tests take turns with
    /// every other test that uses the shared engine state.
    /// </summary>
    [Collection("Engine")]
    public class ToolsTests
    {
        public ToolsTests()
        {
            // xUnit builds a new instance for each test, so every test starts from a reset engine
            // loop.
            EngineLoop.Reset();
        }

        [Fact]
        public void SceneHelpers_SwapScaleStripRenderersAndNameElements()
        {
            GameObject wall = new GameObject("Muro");
            wall.transform.localScale = new Vector3(1f, 2f, 3f);
            new GameObject("Tools").AddComponent<SwitchZYEscale>().m_elements = new[] { wall.transform };
            // The button swaps the Y and Z scale of every listed element, so (1, 2, 3) becomes (1,
            // 3, 2).
            ImportTests.Press(Object.FindObjectOfType<SwitchZYEscale>(), "SwitchScale");
            Assert.Equal(new Vector3(1f, 3f, 2f), wall.transform.localScale);

            GameObject scenery = new GameObject("Escenario");
            GameObject collision = Child(scenery, "colision_suelo");
            GameObject tree = Child(scenery, "arbol");
            MeshRendererHider hider = scenery.AddComponent<MeshRendererHider>();
            // Children whose names contain this text lose both mesh components: colision_suelo
            // matches and arbol keeps its renderer.
            hider.m_string = "colision";
            ImportTests.Press(hider, "HideMeshRenderers");
            Assert.Null(collision.GetComponent<MeshRenderer>());
            Assert.Null(collision.GetComponent<MeshFilter>());
            Assert.NotNull(tree.GetComponent<MeshRenderer>());

            // An element named after its layer entity's mesh, at its position, takes the entity's name.
            SceneLayer layer = ScriptableObject.CreateInstance<SceneLayer>();
            layer.m_entities = ImportTests.ReadXml<SceneLayerData>(ImportTests.DataFile("SceneLayer.xml")).m_entities;
            // The element is named after a mesh path, which the importer matches against the
            // layer's entities read from the data file.
            GameObject element = new GameObject("mallas/arbol.mesh");
            element.transform.localPosition = new Vector3(1f, 2f, 3.05f);
            GameObject importerObject = new GameObject("Importer");
            // The object is inactive, so the importer component is added without Awake running
            // before its layers and elements are set.
            importerObject.SetActive(false);
            SceneEnvironmentImporter importer = importerObject.AddComponent<SceneEnvironmentImporter>();
            importer.m_layers = new[] { layer };
            importer.m_elements = new[] { element.AddComponent<DestructibleElement>() };
            ImportTests.Press(importer, "AssignNames");
            Assert.Equal("Arbol01", element.name);
        }

        [Fact]
        public void TextureAutoassignment_GivesSortedMaterialsTheModelsTextures()
        {
            // The materials are listed out of order; the tool sorts them by name, so roca#1 takes
            // the first matching texture and roca#2 the next.
            Material second = new Material((Shader)null) { name = "roca#2" };
            Material first = new Material((Shader)null) { name = "roca#1" };
            GameObject model = new GameObject("roca_msh");
            model.AddComponent<MeshRenderer>().sharedMaterials = new[] { second, first };
            // Only textures whose names share the model's prefix are used, so arbol_tex is skipped
            // and roca#2 gets the third texture.
            Texture[] textures = { new Texture { name = "roca_tex_a" }, new Texture { name = "arbol_tex" }, new Texture { name = "roca_tex_b" } };
            TextureAutoassignment tool = new GameObject("Tool").AddComponent<TextureAutoassignment>();
            tool.m_models = new List<GameObject> { model };
            tool.m_textures = textures.ToList();

            ImportTests.Press(tool, "Assign");

            Assert.Same(textures[0], first.mainTexture);
            Assert.Same(textures[2], second.mainTexture);
        }

        [Fact]
        public void DebugPoolSpawner_TakesABatchFromThePoolEachSpawnPeriod()
        {
            // The pool manager must exist before the spawner is switched on.
            new GameObject("ObjectPoolingManager").AddComponent<ObjectPoolingManager>();
            GameObject bullet = new GameObject("Bala");
            bullet.AddComponent<Rigidbody>();
            // The template bullet is inactive, and FindObjectsOfType returns only active objects,
            // so it is left out of the count below.
            bullet.SetActive(false);
            GameObject spawnerObject = new GameObject("Spawner");
            // The spawner stays inactive until its template, batch size and period are set, then
            // is switched on last.
            spawnerObject.SetActive(false);
            spawnerObject.transform.position = new Vector3(0f, 5f, 0f);
            DebugPoolSpawner__ spawner = spawnerObject.AddComponent<DebugPoolSpawner__>();
            spawner.m_objetToSpawn = bullet;
            spawner.m_amountToInstantiate = new IntReference { ConstantValue = 3 };
            spawner.m_spawnRate = new FloatReference { ConstantValue = 1f };
            spawnerObject.SetActive(true);

            // Two full one-second periods fit in 2.5 seconds, so two batches of three give six
            // bullets.
            EngineLoop.Run(2.5f);

            Rigidbody[] taken = Object.FindObjectsOfType<Rigidbody>();
            Assert.Equal(6, taken.Length);
            // Every bullet taken from the pool is placed at the spawner's position.
            Assert.All(taken, b => Assert.Equal(new Vector3(0f, 5f, 0f), b.transform.position));
        }

        [Fact]
        public void ActivatorsAssigner_GivesTheNamedObjectsTheSpawnersTheyActivate()
        {
            EnemyGenerator waves = ScriptableObject.CreateInstance<EnemyGenerator>();
            // The activator list names two objects, and only Caja exists in this scene.
            Generador zombie = new Generador
            {
                m_nombre = "Zombi1", m_minuto = "0", m_segundo = "0", m_posicion = "0 0 14", m_tiempoParaVolverAEmpezar = "0", m_activador = "Caja,NoEsta",
                m_generaEn = new GeneraEn { m_minuto = "0", m_segundo = "1", m_enemigo = "Enemigos/ZombieComun.xml" },
            };
            waves.SetData(new GeneradoresData { m_segundoInicial = "0", m_grupos = new[] { new Grupo { m_nombre = "Oleada1", m_generadores = new[] { zombie } } } });
            GameObject level = new GameObject("Level");
            // The level object stays inactive so the spawner does not start spawning while the
            // tool reads its data.
            level.SetActive(false);
            EnemySpawner spawner = level.AddComponent<EnemySpawner>();
            spawner.m_spawnerData = waves;
            GameObject box = new GameObject("Caja");
            ActivatorsAssigner assigner = new GameObject("Assigner").AddComponent<ActivatorsAssigner>();
            assigner.m_spawner = spawner;

            ImportTests.Press(assigner, "Assign");

            // Assign added this component to the box, which had none before.
            DestructibleActivator activator = box.GetComponent<DestructibleActivator>();
            Assert.Equal(new[] { "Zombi1" }, activator.m_spawnersToActivate);
            Assert.Same(spawner, activator.m_enemySpawner);
        }

        [Fact]
        public void PrepareDataForBuild_PutsTheSaveDataBackToANewPlayers()
        {
            // Each of the four lines below moves the save data away from a new player's state.
            GlobalPersistentData data = Example.GameAssets.PersistentData;
            data.m_levelsUnlocked.TryUnlockLevel(2);
            data.m_levelStatistics[0].m_maxCombo.Value = 12;
            data.m_charactersSuitsStates[1].m_suits[0].m_unlocked = true;
            data.m_matchGameSaveData.m_lives = 0;

            ImportTests.Press(data, "PrepareDataForBuild");

            // After the reset, only the first of the twelve levels is unlocked.
            Assert.Equal(Enumerable.Range(1, 12).Select(id => id == 1), data.m_levelsUnlocked.GetLevels().Select(l => l.m_unlocked));
            Assert.Equal(0, data.m_levelStatistics[0].m_maxCombo.Value);
            Assert.False(data.m_charactersSuitsStates[1].m_suits[0].m_unlocked);
            // A new player's lives are back to two.
            Assert.Equal(2, data.m_matchGameSaveData.m_lives);
        }

        /// <summary>
        /// Gives the child both a mesh filter and a renderer so the hider has something to strip;
        /// SetParent with false keeps the child's local transform as it is.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.AddComponent<MeshFilter>();
            child.AddComponent<MeshRenderer>();
            return child;
        }
    }
}
