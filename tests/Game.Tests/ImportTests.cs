// The XML importers run on the files in Data/ as their inspector buttons on the importers
// component run them, saving their assets; the level events they feed, the object lookups by
// file name, and the PC settings a save applies.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using PelvaNix.XMLSerialization.DestructibleElements;
using PelvaNix.XMLSerialization.Events;
using UnityEditor;
using UnityEngine;
using UnityEngine.Timeline;
using Object = UnityEngine.Object;
using Velberen.Plugins.Data;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ImportTests : EngineTest
    {
        /// <summary>
        /// Captured when the instance is built, before the constructor body moves the working
        /// folder, so Dispose can put the process back where it started.
        /// </summary>
        private readonly string m_project = Directory.GetCurrentDirectory();

        /// <summary>The editor's working folder is the project's: the test's folder, deleted afterwards.</summary>
        public ImportTests()
        {
            // CreateDirectory returns the folder even if it already exists, so the move never
            // fails on a missing path. From here on, relative paths such as Assets/Data, items and
            // Eventos.xml resolve inside the folder named by m_data.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(m_data).FullName);
        }

        /// <summary>
        /// The working folder is restored before the base's cleanup runs, so the process is no
        /// longer inside the test's folder when that folder is handled.
        /// </summary>
        public override void Dispose()
        {
            Directory.SetCurrentDirectory(m_project);
            base.Dispose();
        }

        /// <summary>A new object holding the importers, as dragging the component into a scene makes it.</summary>
        internal static XMLImporters Importers()
        {
            // Each call builds a new GameObject. A test that needs two readers of the same set,
            // such as the cut-scene reader and its constructor, keeps one instance instead of
            // calling this twice.
            return new GameObject("Importers").AddComponent<XMLImporters>();
        }

        /// <summary>
        /// Points a reader at a Data/ file and the assets folder, presses its button, and gives the
        /// asset it saved there, named after the file.
        /// </summary>
        internal static T Import<T>(object reader, string button, string xml) where T : ScriptableObject
        {
            // The bare file name names both the asset and the reader's m_name. For example,
            // "LevelEvents.xml" gives "LevelEvents", which is expected as
            // Assets/Data/LevelEvents.asset.
            string name = Path.GetFileNameWithoutExtension(xml);
            // The fields are found by name with GetField's default binding, which sees only public
            // instance fields. m_XmlPath gets an absolute path in the test output. m_outPutPath
            // gets a relative one, so the asset lands under the test's working folder.
            foreach ((string field, string value) in new[] { ("m_name", name), ("m_XmlPath", DataFile(xml)), ("m_outPutPath", "Assets/Data") })
            {
                // A field name the reader lacks makes GetField return null, and SetValue then
                // throws. A renamed field fails loudly here instead of being skipped.
                reader.GetType().GetField(field).SetValue(reader, value);
            }
            Press(reader, button);
            // Checking the file first makes a missing save fail with a plain assertion rather than
            // inside the lookup below.
            Assert.True(File.Exists(Path.Combine("Assets/Data", name + ".asset")));
            // FindObjectsOfTypeAll also returns objects that belong to no scene, such as saved
            // assets. Single throws on none or on more than one, so a second object of type T with
            // the same name also fails the test.
            return Resources.FindObjectsOfTypeAll<T>().Single(a => a.name == name);
        }

        /// <summary>A file of Data/ as the test output holds it.</summary>
        internal static string DataFile(string name)
        {
            // AppContext.BaseDirectory is not touched by the constructor's change of working
            // folder, so Data/ files stay reachable afterwards.
            return Path.Combine(AppContext.BaseDirectory, "Data", name);
        }

        internal static T ReadXml<T>(string path)
        {
            // The using block closes the file even when Deserialize throws, so a failed read does
            // not leave it locked for the folder's cleanup.
            using (FileStream stream = File.OpenRead(path))
            {
                // The root element must match T's XML mapping, or Deserialize throws
                // InvalidOperationException.
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        /// <summary>Presses an inspector button: the tool's private method, as the editor calls it.</summary>
        internal static void Press(object tool, string button)
        {
            // NonPublic lets private button methods be found. Invoke with null suits only a
            // parameterless method, and an exception thrown by the button arrives wrapped in a
            // TargetInvocationException.
            tool.GetType().GetMethod(button, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(tool, null);
        }

        internal static LevelEventsContainer ImportLevelEvents()
        {
            // Shared by two tests: each import uses a new importers object and reads
            // LevelEvents.xml through its events reader.
            return Import<LevelEventsContainer>(Importers().m_events, "CreateEventsFromXML", "LevelEvents.xml");
        }

        [Fact]
        public void LevelEventsXml_GivesEachActionItsClassAndValues()
        {
            // The sound is created before the import because the Sonido action is expected to hold
            // this very object, matched by the name "derrumbe".
            AudioData sound = ScriptableObject.CreateInstance<AudioData>();
            sound.name = "derrumbe";

            EventData[] events = ImportLevelEvents().m_eventDatas;

            EventData data = events[0];
            // A single tuple comparison checks the event's name, its 0.5 s wait and its
            // deactivators together.
            Assert.Equal(("Oleada1", 0.5f, "Oleada2"), (data.m_nombre, data.m_tiempoEsperaAntesDeEjecutarse, data.m_desactivadores));
            EventAction[] actions = data.m_eventActions;
            Terremoto shake = Assert.IsType<Terremoto>(actions[0]);
            Assert.Equal((2f, 0.5f, 1.5f, true), (shake.m_primeraSacudidaFuerza, shake.m_primeraSacudidaDuracion, shake.m_segundaSacudidaDuracion, shake.m_utilizarEnReproducirDuracionAcciones));
            Sonido play = Assert.IsType<Sonido>(actions[1]);
            Assert.Same(sound, play.m_sonido);
            Assert.Equal(new Vector3(1f, 2f, 3f), play.m_posicionDesdeElemento);
            Reproducir wait = Assert.IsType<Reproducir>(actions[2]);
            // For a Reproducir of duration type tiempo, DoAction returns the 1 s it holds the
            // event.
            Assert.Equal((EventData.TipoDuracion.tiempo, 1f), (wait.m_tipoDuracion, wait.DoAction()));
            Assert.Equal("Caja", Assert.IsType<DestruirObjeto>(actions[3]).m_nombre);
            Assert.IsType<ActivarJefe>(actions[4]);
            // An action type no class bears leaves its slot empty.
            Assert.Null(Assert.Single(events[1].m_eventActions));
            // A dialogue box whose text colour is left out keeps the default, opaque black.
            CuadroDialogo box = Assert.IsType<CuadroDialogo>(Assert.Single(events[2].m_eventActions));
            // The background colour is given in the file as white, while the text colour falls
            // back as stated above.
            Assert.Equal((Color.black, Color.white), (box.m_textoColor, box.m_fondoColor));
        }

        [Fact]
        public void ImportedLevelEvent_RunsItsActionsWhenItsWaveStarts()
        {
            // One frame lets the scene's components wake, so EventManager can be found and its
            // container replaced before any wave starts.
            Example.Program.Start(Example.GameAssets.LevelSceneName);
            EngineLoop.Frame();
            Object.FindObjectOfType<EventManager>().m_levelEventsContainer = ImportLevelEvents();
            GameObject box = GameObject.Find("Caja");

            // The first wave starts the event of its name: 0.5 s before it runs, 1 s of Reproducir,
            // then the box is destroyed.
            EngineLoop.Run(1.3f);
            // The timeline is 0.5 s wait plus 1 s of Reproducir, 1.5 s in all. At 1.3 s the box
            // still stands; by 1.8 s it is gone. The comparisons use Unity's overloaded ==, which
            // counts a destroyed object as null.
            Assert.True(box != null);
            EngineLoop.Run(0.5f);
            Assert.True(box == null);

            // A new event cutting a plain (not cinematic) one leaves the player as it is.
            PlayerHealthManager health = LevelManager.Instance.m_player1.GetComponent<PlayerHealthManager>();
            // The event is started again; after 0.3 s it is still inside its 0.5 s wait when the
            // flag is cleared and the event is cut by a fresh start.
            EventManager.Instance.SearchForEvent("Oleada1");
            EngineLoop.Run(0.3f);
            health.m_vulnerable = false;
            EventManager.Instance.SearchForEvent("Oleada1");
            EngineLoop.Run(0.2f);
            // The flag set by the test survives the cut, which shows the plain event did not reset
            // the player's vulnerability.
            Assert.False(health.m_vulnerable);

            // A camera animation holds its event for the entry transition, the clip and the exit transition.
            AnimacionCamara camera = ScriptableObject.CreateInstance<AnimacionCamara>();
            camera.m_animacion = AnimationClip.StandInCreate("Camara", 3f);
            camera.m_utilizarEnReproducirDuracionAcciones = true;
            camera.m_tiempoTransicionEntrada = 0.5f;
            // With a 0.5 s entry and a 3 s clip, the 3.7 s total leaves 0.2 s for the exit
            // transition, which the test leaves at its default. The comparison is to three decimal
            // places.
            Assert.Equal(3.7f, camera.DoAction(), 3);

            // A change of playback speed reaches its scale in its transition time, even a standstill.
            VelocidadReproduccion stop = ScriptableObject.CreateInstance<VelocidadReproduccion>();
            stop.m_tiempoTransicion = 0.5f;
            stop.DoAction();
            // 0.6 s runs past the 0.5 s transition with a margin. Both the global Time.timeScale
            // and the "Enem" layer's scale must have reached 0.
            EngineLoop.Run(0.6f);
            Assert.Equal((0f, 0f), (Time.timeScale, Velberen.Plugins.Utils.UpdateManager.Instance.GetLayerTimeScale("Enem")));
        }

        [Fact]
        public void DestructiblesXml_BecomesTheLevelsDataAsset()
        {
            // Unlike the generic Import helper, m_outPutPath is not set here, so the file check
            // below reads whatever path the importer already holds.
            DestructibleElementsXMLImporter importer = Importers().m_destructibles;
            (importer.m_levelName, importer.m_XmlPath) = ("Nivel1", DataFile("Destructibles.xml"));

            // Called directly because the method is public, with no reflection.
            importer.CreateDestructibleObjectsFromXML();

            // Saved where its path field says.
            Assert.True(File.Exists(Path.Combine(importer.m_outPutPath, "Nivel1.asset")));
            DestructibleElementData data = Resources.FindObjectsOfTypeAll<DestructibleElementData>().Single(d => d.name == "Nivel1");
            var barrel = Assert.Single(data.m_objetosDestructibles);
            Assert.Equal(("Barril", 30, true, 25, 2.5f), (barrel.m_nombre, barrel.m_energia, barrel.m_explotaComoEsfera, barrel.m_danyoAlExplotar, barrel.m_radioDeDanyoAlExplotar));
            Assert.Equal(new Vector3(1f, 2f, 1f), barrel.m_escalaColision);
            Assert.Equal(new[] { "sonidos/impacto1.wav", "sonidos/impacto2.wav" }, barrel.m_ficherosImpactoBala);
            // Checks the first child element of the barrel.
            Assert.Equal(("Tapa", 5), (barrel.m_objetosHijos[0].m_nombre, barrel.m_objetosHijos[0].m_energia));
        }

        [Fact]
        public void ItemsXml_GivesTheNamedDestructiblesTheirItem()
        {
            // The folder is relative, so it is made under the test's working folder. A non-XML
            // file is placed beside Items.xml so the assigner runs with it present.
            string folder = Directory.CreateDirectory("items").FullName;
            File.Copy(DataFile("Items.xml"), Path.Combine(folder, "Items.xml"));
            File.WriteAllText(Path.Combine(folder, "notas.txt"), "not read");
            GameObject lifePrefab = new GameObject("Vida");
            // The prefab is inactive before AddComponent, so LifeItem's Awake does not run. The
            // barrel is then expected to hold this very component, not a copy.
            lifePrefab.SetActive(false);
            LifeItem life = lifePrefab.AddComponent<LifeItem>();
            DestructibleElement barrel = Destructible("Barril");
            DestructibleElement box = Destructible("Caja");
            GameObject tool = new GameObject("Assigner");
            DestructibleItemAssigner assigner = tool.AddComponent<DestructibleItemAssigner>();
            assigner.m_itemXmlPath = folder;
            assigner.m_elements = new[] { barrel, box };

            // "Assing" is the assigner's method name as it stands.
            Press(assigner, "Assing");

            Assert.Same(life, barrel.m_parameters.m_item);
            // Caja gets no item; the test expects only the destructibles the file names to be
            // given one.
            Assert.Null(box.m_parameters.m_item);
        }

        [Fact]
        public void SceneLayerXml_PlacesTheMeshesUnderTheParent()
        {
            // The layer asset is imported first, because the scene importer takes it as input.
            SceneLayer layer = Import<SceneLayer>(Importers().m_sceneLayers, "CreateSceneLayerFromXML", "SceneLayer.xml");
            MeshContainer meshes = ScriptableObject.CreateInstance<MeshContainer>();
            GameObject tree = new GameObject("arbol");
            // The tree stays inactive, so it is not itself in play. The importer is inactive too,
            // so all its fields are set before its Awake runs.
            tree.SetActive(false);
            meshes.m_prefabs = new[] { tree };
            GameObject parent = new GameObject("Escenario");
            GameObject tool = new GameObject("Importer");
            tool.SetActive(false);
            SceneEnvironmentImporter importer = tool.AddComponent<SceneEnvironmentImporter>();
            importer.m_layers = new[] { layer };
            importer.m_meshContainer = meshes;
            importer.m_parent = parent.transform;

            // Activating the importer runs its Awake and OnEnable. The following frame lets Start
            // run, so the placement has happened before the parent's children are counted.
            tool.SetActive(true);
            EngineLoop.Frame();

            // The entity whose mesh no prefab holds is left out; the mirror of the parent puts X back.
            Transform placed = Assert.Single(parent.transform.Cast<Transform>());
            Assert.Equal("Arbol01", placed.name);
            Assert.Equal(new Vector3(-1f, 2f, 3f), placed.position);
            Assert.Equal(new Vector3(-1f, 3f, 2f), placed.localScale);
        }

        [Fact]
        public void CutSceneXml_BuildsATimelineOfItsSteps()
        {
            XMLImporters importers = Importers();
            // The reader and the constructor come from one importers object, so the constructor
            // works on the CutScene just read.
            CutScene cutScene = Import<CutScene>(importers.m_cutScenes, "CreateCutSceneFromXML", "CutScene.xml");
            CutSceneConstructor constructor = importers.m_cutSceneConstructor;
            constructor.m_cutScenesData = new[] { cutScene };

            Assert.Equal(("musica/intro.ogg", true, new Vector2(0.5f, -1f)), (cutScene.m_musica, cutScene.m_loop, cutScene.m_offset));
            // Six steps in file order, with Mostrar appearing twice.
            Assert.Equal(new[] { typeof(Mostrar), typeof(Mover), typeof(SonidoCutSceneTrack), typeof(CambiarTexto), typeof(Mostrar), typeof(Fade) }, cutScene.m_tracks.Select(t => t.GetType()));

            Press(constructor, "Construir");

            TimelineAsset timeline = Resources.FindObjectsOfTypeAll<TimelineAsset>().Single(t => t.name == "CutScene");
            // Six steps become five groups because both Mostrar steps fall under ShowGroup.
            Assert.Equal(new[] { "ShowGroup", "MoveGroup", "PlaySoundGroup", "SetTextGroup", "Fade" }, timeline.GetRootTracks().Select(t => t.name));
            // Both steps on "Alicia" share one track; each clip starts at the sum of the deltas so far.
            TrackAsset show = Assert.Single(timeline.GetRootTracks().First().GetChildTracks());
            // Clips start at 0.5 and 3.0. The fade also starts at 3.0, so the step between the
            // second Mostrar and the fade adds no time.
            Assert.Equal(new[] { 0.5, 3.0 }, show.GetClips().Select(c => c.start));
            TimelineClip fade = Assert.Single(timeline.GetRootTracks().Last().GetClips());
            // The clip's asset is cast to FadeClip to reach the fade type held in its template.
            Assert.Equal((3.0, 0.5, Fade.TipoDeFadeCutScene.blanco), (fade.start, fade.duration, ((FadeClip)fade.asset).m_template.m_type));
        }

        [Fact]
        public void GeneratorsXml_BecomesTheLevelsEnemyGenerator()
        {
            EnemyGenerator waves = Import<EnemyGenerator>(Importers().m_generators, "CreateGeneratorsFromXML", "Generators.xml");

            EnemyGroup group = Assert.Single(waves.m_groups);
            SpawnerInstance spawner = Assert.Single(group.m_spawners);
            // m_segundoInicial is the 2 s the generator waits before its first wave.
            Assert.Equal((2f, "Oleada1", true), (waves.m_segundoInicial, group.m_name, group.m_executeOnlyOneTime));
            Assert.Equal(("Zombi1", "ZombieComun", new Vector3(0f, 0f, 14f)), (spawner.m_name, spawner.m_enemyData, spawner.m_position));
            Assert.Equal(new[] { "Caja" }, spawner.m_activadores);
        }

        [Fact]
        public void EnemyXml_BecomesTheEnemysData()
        {
            EnemyData enemy = Import<EnemyData>(Importers().m_enemies, "CreateEnemyDataFromXML", "Enemy.xml");

            Assert.Equal(("ZombieComun", 1.5f, 100, true, EnemyData.TipoEnemigo.Enano), (enemy.m_name, enemy.m_scale, enemy.m_scoreAtDeath, enemy.m_flyAtDeath, enemy.m_tipoEnemigo));
            Assert.Equal(("cuerpo", "mallas/cuerpo.mesh"), (enemy.m_mallas[0].m_name, enemy.m_mallas[0].m_mesh));
            Assert.Equal(("cuerpo", 3, true), (enemy.m_impactZones[0].m_mesh, enemy.m_impactZones[0].m_energy, enemy.m_impactZones[0].m_isVital));
            Assert.Equal(("hueso", 2), (enemy.m_weapons.prop, enemy.m_weapons.energiaProyectil));
        }

        /// <summary>The data's dot decimals read the same on a machine whose culture writes a comma.</summary>
        [Fact]
        public void DotDecimals_ReadTheSameUnderACommaCulture()
        {
            // The culture is saved first; es-ES writes a comma as the decimal separator. The
            // finally block restores it even when an assertion fails, so later tests on the same
            // thread still read with the original culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            try
            {
                // Both the cut-scene reader and the enemy reader are checked under the comma
                // culture.
                XMLImporters importers = Importers();
                CutScene cutScene = Import<CutScene>(importers.m_cutScenes, "CreateCutSceneFromXML", "CutScene.xml");
                Assert.Equal(new Vector2(0.5f, -1f), cutScene.m_offset);
                Assert.Equal(0.5f, cutScene.m_tracks.OfType<Fade>().Single().m_duracion);
                Assert.Equal(1.5f, Import<EnemyData>(importers.m_enemies, "CreateEnemyDataFromXML", "Enemy.xml").m_scale);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void XmlRewrite_TurnsActionTagsIntoActionEvents()
        {
            // The output path is relative, so Eventos.xml is written into the test's working
            // folder, where ReadXml finds it.
            XMLReplacing rewrite = Importers().m_xmlReplacing;
            (rewrite.m_filePath, rewrite.m_outputPathWithName, rewrite.m_replacesData) = (DataFile("Rewrite.xml"), "Eventos.xml", new[] { "Terremoto", "ActivarJefe" });

            Press(rewrite, "Replace");

            // The result is read back into the raw types, whose values stay as strings; that is
            // why the shake strength is compared as "2".
            EventActionRaw[] actions = ReadXml<LevelEventsRaw>("Eventos.xml").m_events[0].m_eventActions;
            Assert.Equal(new[] { "Terremoto", "ActivarJefe" }, actions.Select(a => a.m_type));
            Assert.Equal("2", actions[0].m_primeraSacudidaFuerza);
        }

        [Fact]
        public void StartEndFrames_CorrectTheClipsOfTheNamedModels()
        {
            // Layout built: animations/Zombie holds startEndFrames.xml and two empty .fbx files.
            // SinCorrecciones has no XML, so the corrector must walk past a model folder that has
            // no corrections file.
            string enemies = Directory.CreateDirectory("animations").FullName;
            string zombie = Directory.CreateDirectory(Path.Combine(enemies, "Zombie")).FullName;
            File.Copy(DataFile("startEndFrames.xml"), Path.Combine(zombie, "startEndFrames.xml"));
            File.WriteAllText(Path.Combine(zombie, "zombie_andar.fbx"), "");
            File.WriteAllText(Path.Combine(zombie, "zombie_correr.fbx"), "");
            Directory.CreateDirectory(Path.Combine(enemies, "SinCorrecciones"));
            CorrectorStartEndFramesXMLSerializer corrector = Importers().m_startEndFramesCorrector;
            corrector.m_enemiesAnimationsPath = enemies;

            Press(corrector, "ImportCorrections");

            // Only zombie_andar gets a clip, from frame 5 to frame 40. zombie_correr keeps none,
            // so the test expects only the models the file names to be changed.
            ModelImporterClipAnimation walk = Assert.Single(((ModelImporter)AssetImporter.GetAtPath(Path.Combine(zombie, "zombie_andar.fbx"))).clipAnimations);
            Assert.Equal(("zombie_andar", 5f, 40f), (walk.name, walk.firstFrame, walk.lastFrame));
            Assert.Empty(((ModelImporter)AssetImporter.GetAtPath(Path.Combine(zombie, "zombie_correr.fbx"))).clipAnimations);
        }

        [Fact]
        public void SavedResolution_IsAppliedWhenTheBootLoadsTheSave()
        {
            Example.Program.Start("Logos");
            // Waits up to 1 s of engine time for the boot to create PersistentDataManager before
            // its settings are edited.
            EngineLoop.RunUntil(() => PersistentDataManager.Instance != null, 1f);
            PcSettings settings = Example.GameAssets.PersistentData.m_pcSettings;
            (settings.m_currentResolutionWidth, settings.m_currentResolutionHeight, settings.m_currentResolutionRefreshRate) = (1280, 720, 50);
            settings.m_currentFullScreenMode = (int)FullScreenMode.Windowed;
            // The settings are saved, then EngineLoop.Reset clears engine state, so the second
            // boot sees the values only through the save.
            PersistentDataManager.Instance.SaveData();
            EngineLoop.Reset();

            Example.Program.Start("Logos");
            EngineLoop.Run(0.5f);

            // Checked after 0.5 s of the second boot: size, refresh rate and window mode must all
            // match what was saved.
            Assert.Equal((1280, 720, 50, FullScreenMode.Windowed), (Screen.width, Screen.height, Screen.currentResolution.refreshRate, Screen.fullScreenMode));
        }

        [Fact]
        public void FindObject_FindsTheLoadedSceneObjectsAndAssetsByFileName()
        {
            Example.Program.Start(Example.GameAssets.LevelSceneName);
            EngineLoop.Frame();
            // The clip is created before the lookup, so the search by file name has something to
            // find.
            AnimationClip walk = AnimationClip.StandInCreate("zombie_andar", 1f);

            Assert.Same(GameObject.Find("Caja"), "Caja".FindGameObject());
            // A path with a folder and an extension still resolves to the object named by the bare
            // file name, "Player2Appears".
            Assert.Same(Object.FindObjectOfType<LevelManager>().m_player2InstantiationParticles, "particulas/Player2Appears.ps".FindGameObject());
            Assert.Same(walk, "animaciones/zombie_andar.fbx".FindAnimationClipFromFBX());
            Assert.Null("NoExiste".FindGameObject());
            // A null string gives null instead of throwing.
            Assert.Null(((string)null).FindAudioData());
        }

        /// <summary>
        /// The object is inactive, so DestructibleElement's Awake does not run. m_parameters is set
        /// fresh because the test reads m_item from it after the assigner runs.
        /// </summary>
        private static DestructibleElement Destructible(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            DestructibleElement element = go.AddComponent<DestructibleElement>();
            element.m_parameters = new DestructibleElementParameters();
            return element;
        }
    }
}
