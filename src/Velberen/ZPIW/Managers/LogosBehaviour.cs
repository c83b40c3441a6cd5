/*
 * Plays the startup logo sequence while, at the same time, loading saved data, a platform asset
 * bundle and the next scene. Start launches two coroutines. Animate shows an optional publisher
 * logo, applies the saved volumes, shows m_logo and fades the screen, and sets
 * m_canPassToLoadingScene when that fade completes. Load reads saved data, adds the bundle to
 * m_loadedBundles, then loads the Loading scene (or the cinematic viewer) with activation held
 * back. The scene activates only when both its load and the fade have finished, whichever comes
 * last.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.UI;
using DG.Tweening;
using PelvaNix.InputSystem;
using PelvaNix.Scripts;
using System.Collections;
using System.IO;
using Velberen.ZPIW.Data;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Managers
{
    public class LogosBehaviour : MonoBehaviour
    {

        /// <summary>
        /// Receives the bundle under its name once the asynchronous load completes.
        /// </summary>
        public LoadedBundles m_loadedBundles;

        /// <summary>
        /// Seconds Animate waits before anything is shown.
        /// </summary>
        public float m_delay = 2.0f;
        public float m_staticDuration = 4.0f;
        public float m_finalFadeDuration = 0.3f;
        public SpriteRenderer m_fade;
        public GameObject m_logo;
        public AudioData m_logoSound;
        public AudioMixer m_zpiwAudioMixer;
        public FloatVariable m_currentAmbientVolumeValue;
        public FloatVariable m_currentSFXVolumeValue;

        [Sirenix.OdinInspector.Title("Cinematic Viewer Parameters")]
        public bool m_goToCinematicViewer;
        /// <summary>
        /// Scene name passed to LoadSceneAsync when m_goToCinematicViewer is set.
        /// </summary>
        public string m_cinematicViewerSceneIndex = "CinematicViewer";

        [Sirenix.OdinInspector.Title("Asia parameters")]
        public bool m_isAsiaVersion;
        public Image m_publisherLogo;
        public Ease m_publisherLogoFadeInEase = Ease.InOutSine;
        public Ease m_publisherLogoFadeOutEase = Ease.InOutSine;

        [Sirenix.OdinInspector.Title("PC parameters")]
        public Texture2D m_defaultCursor;
        public float m_publisherLogoFadeInDuration;
        public float m_publisherLogoFadeOutDuration;
        public float m_publisherLogoVisibleDuration;
        /// <summary>
        /// Extra seconds of waiting after the publisher logo, before m_logo.
        /// </summary>
        public float m_publisherLogoMarginWithVelberenLogo;

        /// <summary>
        /// Set only by the completion callback of the final fade; Load waits on it before
        /// activating the scene.
        /// </summary>
        private bool m_canPassToLoadingScene;


        void Start()
        {
            // The hotspot is half the texture width on both axes; a 32-pixel cursor gets (16, 16).
            Cursor.SetCursor(m_defaultCursor, Vector2.one * m_defaultCursor.width * 0.5f, CursorMode.ForceSoftware);
            Cursor.visible = false;
            PCInputHandler.Instance.m_hasToHideCursor = true;
            // Both coroutines run side by side; neither waits for the other to start.
            StartCoroutine(Load());
            StartCoroutine(Animate());
        }

        private IEnumerator Animate()
        {
            Debug.Log("¡Va a comenzar la función de Animate en LogosBehaviour en 4 segundos!");
            yield return new WaitForSeconds(m_delay);
            Debug.Log("¡COMIENZA Animate en LogosBehaviour!");
            if (m_isAsiaVersion)
            {
                // Both tweens are created together; the fade-out is given
                // m_publisherLogoVisibleDuration as its delay.
                var publisherLogoFadeIn = m_publisherLogo.DOFade(1.0f, m_publisherLogoFadeInDuration).SetEase(m_publisherLogoFadeInEase);
                var publisherLogoFadeOut = m_publisherLogo.DOFade(0.0f, m_publisherLogoFadeOutDuration).SetEase(m_publisherLogoFadeOutEase).SetDelay(m_publisherLogoVisibleDuration);

                // Waits the sum of all four durations; with 0.5, 2, 0.5 and 0.5 that is 3.5 s
                // before m_logo.
                yield return new WaitForSeconds(m_publisherLogoFadeInDuration + m_publisherLogoVisibleDuration + m_publisherLogoFadeOutDuration + m_publisherLogoMarginWithVelberenLogo);
            }
            // Sets the mixer's Ambient and FX parameters from the saved values before the logo
            // sound plays.
            m_zpiwAudioMixer.SetFloat("Ambient", m_currentAmbientVolumeValue.Value);
            m_zpiwAudioMixer.SetFloat("FX", m_currentSFXVolumeValue.Value);
            AudioManager.Instance.Play(this, m_logoSound);
            m_logo.SetActive(true);
            yield return new WaitForSeconds(m_staticDuration);
            // Scene change is allowed only when this fade completes, not when Animate returns.
            m_fade.DOFade(1.0f, m_finalFadeDuration).onComplete = delegate() 
            { 
                m_canPassToLoadingScene = true;
            }; 
            Debug.Log("TERMINA la función de Animate en LogosBehaviour");
        }

        private IEnumerator Load()
        {
            Debug.Log("--- COMIENZA LA CARGA EN LOGOS BEHAVIOUR ---");
            // Waits one frame before the loading starts.
            yield return null;
            PersistentDataManager.Instance.LoadData();
            string bundleName = "bundle_cinematicas_switch";

            if (PlatformManager.Instance == null)
            {
                Debug.LogError("¡Error fatal! No se ha inicializado PlatformManager en la carga de logos");
            }
            // Switch and Xbox One pick their own bundle names; every other platform keeps the name
            // assigned above.
            if (PlatformManager.Instance.CURRENT_PLATFORM == Platform.NintendoSwitch)
            {
                bundleName = "bundle_cinematicas_switch";
            }
            else if (PlatformManager.Instance.CURRENT_PLATFORM == Platform.XBoxOne)
            {
                bundleName = "bundle_cinematicas_xboxone";
            }

            Debug.Log("!--- ASSET BUNDLES EN LOGOS BEHAVIOUR COMIENZAN A CARGARSE ---!");
            var bundleLoading = LoadAssetBundleAsync(bundleName);
            // Waits frame by frame until the bundle request is done.
            while (!bundleLoading.isDone)
            {
                yield return null;
            }

            AsyncOperation loadingOperation;

            if (m_goToCinematicViewer)
            {
                loadingOperation = SceneManager.LoadSceneAsync(m_cinematicViewerSceneIndex);
            }
            else
            {
                loadingOperation = SceneManager.LoadSceneAsync("Loading");
            }

            // The level order line is reset to 0 before the next scene loads.
            PersistentDataManager.Instance.m_persistentData.m_globalGameStats.m_currentLevelOrderLine.LastLevelPlayed = 0;
            PersistentDataManager.Instance.m_persistentData.m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = 0;
            // With activation off, Unity holds the load at 0.9 progress, which is why the loop
            // below compares against 0.9 and not 1.
            loadingOperation.allowSceneActivation = false;
            // Loops until both the load is ready and the fade has finished.
            while (loadingOperation.progress < 0.9f || !m_canPassToLoadingScene)
            {
                yield return null;
            }

            loadingOperation.allowSceneActivation = true;
            Debug.Log("!--- TERMINA LA CARGA EN LOGOS BEHAVIOUR ---!");
        }

        private AssetBundleCreateRequest LoadAssetBundleAsync(string bundleName)
        {
            byte[] _data = null;
            string _pathOrURL = Path.Combine(Application.streamingAssetsPath, bundleName);
            Debug.Log("Cargando " + _pathOrURL);

            if (PlatformManager.Instance.CURRENT_PLATFORM != Platform.NintendoSwitch)
            {
                // Platforms other than Switch read the whole bundle file into memory before
                // loading it.
                _data = File.ReadAllBytes(_pathOrURL);
            }

            var bundleLoading = AssetBundle.LoadFromMemoryAsync(_data);

            // The bundle is added under the same name used to build the path.
            bundleLoading.completed += (AsyncOperation operation) => 
            {
                m_loadedBundles.AddBundle(bundleName, bundleLoading.assetBundle);
            };
            return bundleLoading;
        }
    }
}
