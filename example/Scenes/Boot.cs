// The first scenes: "Logos" (the managers that live through the whole run, the logos, the save data
// loaded and the cut-scene bundle read), its debug build's twin "LogosCinematicViewer" (the same
// scene with the cinematic viewer flag on, so the run goes to the viewer) and "Loading" (loads the
// next entry of the level order, showing its story cut-scenes first).
using PelvaNix.InputSystem;
using PelvaNix.Multilanguage;
using PelvaNix.Scripts;
using PelvaNix.VibrationManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The first scene of a debug build: Logos with LogosBehaviour.m_goToCinematicViewer on.</summary>
        public const string CinematicViewerLogos = "LogosCinematicViewer";

        static partial void RegisterBoot()
        {
            SceneManager.StandInRegister("Logos", () => BuildLogos(false));
            SceneManager.StandInRegister(CinematicViewerLogos, () => BuildLogos(true));
            SceneManager.StandInRegister("Loading", BuildLoading);
        }

        /// <summary>
        /// A scene's AudioManager with its pooling manager and the pools made at start (each scene
        /// has its own: the pools it makes belong to the scene).
        /// </summary>
        public static AudioManager AudioManagerObject(params AudioData[] pooled)
        {
            GameObject go = new GameObject("AudioManager");
            go.SetActive(false);
            GameAssets.Set(go.AddComponent<AudioPoolingManager>(), "m_defaultAudioPoolPrefab", GameAssets.AudioPoolPrefab);
            AudioManager manager = go.AddComponent<AudioManager>();
            GameAssets.Set(manager, "m_audioMixer", GameAssets.Mixer);
            AudioPoolInitializer pools = go.AddComponent<AudioPoolInitializer>();
            pools.m_poolsToInitialize = new AudioPoolInitializer.AudioPoolInitializerField[pooled.Length];
            for (int i = 0; i < pooled.Length; i++)
            {
                pools.m_poolsToInitialize[i] = new AudioPoolInitializer.AudioPoolInitializerField { m_audioData = pooled[i], m_minAmount = 1, m_maxAmount = 2 };
            }
            go.SetActive(true);
            return manager;
        }

        /// <summary>
        /// When a scene is started directly (as the editor can), makes the object the Logos scene
        /// would have left alive and returns its save data's manager; null when that object is there.
        /// </summary>
        public static PersistentDataManager PersistentServices()
        {
            return Object.FindObjectOfType<PersistentDataManager>() != null ? null : PersistentObject();
        }

        /// <summary>PersistentData keeps its object (and the managers under it) through every scene.</summary>
        private static PersistentDataManager PersistentObject()
        {
            GameObject persistent = new GameObject("PersistentData");
            persistent.SetActive(false);
            persistent.AddComponent<PersistentData>().m_data = new ScriptableObject[] { GameAssets.PersistentData, GameAssets.GameStats, GameAssets.LevelsOrder };
            PersistentDataManager data = persistent.AddComponent<PersistentDataManager>();
            data.m_persistentData = GameAssets.PersistentData;
            data.m_otherData = new ScriptableObject[] { GameAssets.LoadedBundles };
            data.m_cutScenesTexts = GameAssets.CutSceneStrings;
            data.m_localizationFontContainer = GameAssets.Fonts;
            data.m_zpiwAudioMixer = GameAssets.Mixer;
            Child(persistent, "PlatformManager").AddComponent<PlatformManager>();
            Child(persistent, "PCInputHandler").AddComponent<PCInputHandler>();
            Child(persistent, "LanguageDetector").AddComponent<LanguageDetector>().m_currentLanguage = GameAssets.CurrentLanguage;
            Child(persistent, "VibrationManager").AddComponent<VibrationManager>();
            Child(persistent, "SteamAchievmentsManager").AddComponent<SteamAchievmentsManager>();
            persistent.SetActive(true);
            return data;
        }

        /// <summary>
        /// For a scene started directly: the cut-scene bundle read into LoadedBundles, as the Logos
        /// scene would have left it.
        /// </summary>
        public static void ReadCutSceneBundle()
        {
            AssetBundle.Register(GameAssets.CutSceneBundleName, GameAssets.CutScenes);
            GameAssets.LoadedBundles.AddBundle(GameAssets.CutSceneBundleName, AssetBundle.LoadFromMemory(System.Text.Encoding.UTF8.GetBytes(GameAssets.CutSceneBundleName)));
        }

        private static void BuildLogos(bool goToCinematicViewer)
        {
            // The placeholder bundle file in StreamingAssets stands for this bundle.
            AssetBundle.Register(GameAssets.CutSceneBundleName, GameAssets.CutScenes);

            PersistentObject();

            AudioManagerObject(GameAssets.LogoSound);

            GameObject logos = new GameObject("Logos");
            logos.SetActive(false);
            SpriteRenderer fade = Child(logos, "Fade").AddComponent<SpriteRenderer>();
            fade.color = new Color(0f, 0f, 0f, 0f);
            GameObject logo = Child(logos, "Logo");
            logo.AddComponent<SpriteRenderer>();
            logo.SetActive(false);
            LogosBehaviour behaviour = logos.AddComponent<LogosBehaviour>();
            behaviour.m_loadedBundles = GameAssets.LoadedBundles;
            behaviour.m_goToCinematicViewer = goToCinematicViewer;
            behaviour.m_fade = fade;
            behaviour.m_logo = logo;
            behaviour.m_logoSound = GameAssets.LogoSound;
            behaviour.m_zpiwAudioMixer = GameAssets.Mixer;
            behaviour.m_currentAmbientVolumeValue = GameAssets.AmbientVolume;
            behaviour.m_currentSFXVolumeValue = GameAssets.SfxVolume;
            behaviour.m_defaultCursor = new Texture2D(32, 32);
            logos.SetActive(true);
        }

        private static void BuildLoading()
        {
            // The story cut-scenes play their sounds, and the skip pauses them, through this scene's AudioManager.
            AudioManagerObject();

            GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
            canvas.SetActive(false);
            canvas.AddComponent<Canvas>();
            GameObject text = GameAssets.UiObject("LoadingText", canvas.transform);
            text.AddComponent<Text>().text = "Loading";
            text.AddComponent<LoadingText>();

            GameObject loader = new GameObject("SceneLoader");
            loader.SetActive(false);
            SceneLoader sceneLoader = loader.AddComponent<SceneLoader>();
            sceneLoader.m_loadedBundles = GameAssets.LoadedBundles;
            sceneLoader.m_gameStats = GameAssets.GameStats;
            sceneLoader.m_loadingText = text.GetComponent<Text>();
            canvas.SetActive(true);
            loader.SetActive(true);
        }
    }
}
