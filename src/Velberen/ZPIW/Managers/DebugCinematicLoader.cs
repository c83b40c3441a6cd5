/*
 * On start, this takes the next level's info from the game stats and picks the cinematics asset
 * bundle for the current platform. It then instantiates each cutscene prefab listed for that
 * level. A coroutine then waits until CanGoToNextScene becomes true and loads the cinematic viewer
 * menu scene. Setting that property from outside is what releases the wait.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using PelvaNix.InputSystem;
using Velberen.ZPIW.Data;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Velberen.ZPIW.Managers
{
    public class DebugCinematicLoader : MonoBehaviour
    {
        public LoadedBundles            m_loadedBundles;
        public GlobalGameStats          m_gameStats;

        public Text                     m_loadingText;

        public bool CanGoToNextScene
        {
            get => m_canGoToNextScene;
            // Any assignment, including false, also shows the loading text.
            set
            {
                m_canGoToNextScene = value;
                m_loadingText.gameObject.SetActive(true);
            }
        }

        private AsyncOperation                                  m_loadingOperation;
        private bool                                            m_canGoToNextScene;
        private float                                           m_initialTime;

        private Data.LevelsOrderLine.GameLevelInfo              m_levelInfo;
        private int                                             m_levelBundlesLoaded;
        
        public string                                           m_cinematicViewerMenuId = "CinematicViewerMenu";

        private void Start()
        {
            m_levelInfo = m_gameStats.m_currentLevelOrderLine.GetNextLevelToLoad();

            // Low priority keeps background loading from taking frame time away from the
            // cutscenes.
            Application.backgroundLoadingPriority = ThreadPriority.Low;

            AssetBundle cinematics;
            if (PlatformManager.Instance.CURRENT_PLATFORM == Platform.NintendoSwitch)
            {
                cinematics = m_loadedBundles.GetBundle("bundle_cinematicas_switch");
            }
            else if (PlatformManager.Instance.CURRENT_PLATFORM == Platform.XBoxOne)
            {
                cinematics = m_loadedBundles.GetBundle("bundle_cinematicas_xboxone");
            }
            else
            {
                cinematics = m_loadedBundles.GetBundle("bundle_cinematicas_pc");
                // On platforms other than Switch and Xbox One, a missing PC bundle falls back to
                // the Switch bundle.
                if (cinematics == null)
                    cinematics = m_loadedBundles.GetBundle("bundle_cinematicas_switch");
            }
            
            for (int i = 0; i < m_levelInfo.m_cutScenePrefabs.Length; i++)
            {
                var cutScene = cinematics.LoadAsset<GameObject>(m_levelInfo.m_cutScenePrefabs[i]);
                Instantiate(cutScene);
            }
            
            StartCoroutine(LoadNextLevel());
        }

        IEnumerator LoadNextLevel()
        {
            // Fades the loading text to transparent over one second.
            m_loadingText.DOFade(0, 1);
            // This polls once per frame until the flag is set.
            while (!m_canGoToNextScene)
            {
                yield return null;
            }

            // The scene is loaded by the name held in m_cinematicViewerMenuId and activates as
            // soon as it finishes loading.
            m_loadingOperation = SceneManager.LoadSceneAsync(m_cinematicViewerMenuId);
            m_loadingOperation.allowSceneActivation = true;
        }
    }
}
