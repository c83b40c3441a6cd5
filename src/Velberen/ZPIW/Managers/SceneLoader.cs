using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using PelvaNix.InputSystem;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.Managers
{
	/// <summary>
	/// Loads the next level asynchronously behind a loading text, optionally showing cutscenes
	/// first, and holds activation until it is allowed.
	/// </summary>
	public class SceneLoader : MonoBehaviour
	{
		public LoadedBundles m_loadedBundles;
		public GlobalGameStats m_gameStats;
		public Text m_loadingText;

		public string m_testControlsLevelName = "PruebaControl";
		public bool CanGoToNextScene
		{
			get => m_canGoToNextScene;
			// Setting this also shows the loading text, so callers that allow the switch make the
			// text visible again.
			set { m_canGoToNextScene = value; m_loadingText.gameObject.SetActive(true); }
		}

		private bool m_canGoToNextScene;
		private bool m_mustShowCutScene;
		private float m_initialTime;
		private LevelsOrderLine.GameLevelInfo m_levelInfo;
		private int m_levelBundlesLoaded;
		private AsyncOperation m_loadingOperation;

		private void Start()
		{
			// The test-controls flag is consumed here so it only diverts a single load.
			if (m_gameStats.m_currentLevelOrderLine.m_prepareForTestControlsLevel)
			{
				m_gameStats.m_currentLevelOrderLine.m_prepareForTestControlsLevel = false;
				Application.backgroundLoadingPriority = ThreadPriority.High;
				StartCoroutine(LoadTestControlsLevel());
			}
			else
			{
				// Obtenemos el nombre del nivel a cargar
				m_levelInfo = m_gameStats.m_currentLevelOrderLine.GetNextLevelToLoad();
				// Si es Historia y tiene esecenas, las marcamos como que hay que enseñarlas
				if (m_gameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia && m_levelInfo.m_cutScenePrefabs.Length > 0)
					m_mustShowCutScene = true;

				// Cutscenes are loaded from a platform bundle; every platform other than Xbox One
				// uses the Switch bundle name.
				if (m_mustShowCutScene)
				{
					// Ponemos la carga a mínima prioridad para que la escena se renderice con fluidez
					Application.backgroundLoadingPriority = ThreadPriority.Low;
					AssetBundle bundle;

					if (PlatformManager.Instance.CURRENT_PLATFORM == Platform.NintendoSwitch)
						bundle = m_loadedBundles.GetBundle("bundle_cinematicas_switch");
					else if (PlatformManager.Instance.CURRENT_PLATFORM == Platform.XBoxOne)
						bundle = m_loadedBundles.GetBundle("bundle_cinematicas_xboxone");
					else
					{
						// Controles de PC
						bundle = m_loadedBundles.GetBundle("bundle_cinematicas_switch");
						if (bundle == null)
							bundle = m_loadedBundles.GetBundle("bundle_cinematicas_switch");
					}

					for (int i = 0; i < m_levelInfo.m_cutScenePrefabs.Length; i++)
					{
						// Cutscene objects are created in the loader scene; while
						// m_mustShowCutScene is set, only something else setting CanGoToNextScene
						// lets the level activate.
						GameObject cutScene = bundle.LoadAsset<GameObject>(m_levelInfo.m_cutScenePrefabs[i]);
						Instantiate(cutScene);
					}

					StartCoroutine(LoadNextLevel(true));
				}
				else
				{
					// Ponemos el loadingBackgroundText para que siga renderizandose
					m_loadingText.gameObject.SetActive(true);
					// Ponemos la carga a maxima prioridad para que vaya mas rapido
					Application.backgroundLoadingPriority = ThreadPriority.High;
					StartCoroutine(LoadNextLevel(false));
				}
			}
		}

		/// <summary>
		/// Unity holds progress at 0.9 while allowSceneActivation is false, so the first wait ends
		/// there, not at 1.
		/// </summary>
		private IEnumerator LoadNextLevel(bool isHistoria)
		{
			// Se comienza a cargar de fondo el nivel
			m_loadingOperation = SceneManager.LoadSceneAsync(m_levelInfo.m_levelName);
			m_loadingOperation.allowSceneActivation = false;

			// Mientras haya progreso en la carga, seguimos adelante
			while (m_loadingOperation.progress < 0.9f)
				yield return null;

			// Desaparece el cartel de Cargando
			m_loadingText.DOFade(0.0f, 1.0f).onComplete = () =>
			{
				// Si es Historia, el loading se salta hasta que se sepa si se han visto todas las escenas
				// Si es Arcade o Competitivo, no hay escenas, y el loading se puede saltar
				if (!m_mustShowCutScene) m_canGoToNextScene = true;
			};

			// Mientras no se pueda cambiar al nivel con carga, sigue la progresion
			while (!m_canGoToNextScene)
				yield return null;

			// Se puede arrancar el nivel, y la referencia al nivel estará disponible para consulta
			m_loadingOperation.allowSceneActivation = true;
		}

		/// <summary>
		/// Same sequence as LoadNextLevel, but the fade always allows the switch since there are no
		/// cutscenes.
		/// </summary>
		private IEnumerator LoadTestControlsLevel()
		{
			m_loadingText.gameObject.SetActive(true);

			// Se comienza a cargar de fondo el nivel
			m_loadingOperation = SceneManager.LoadSceneAsync(m_testControlsLevelName);
			m_loadingOperation.allowSceneActivation = false;

			// Mientras haya progreso en la carga, seguimos adelante
			while (m_loadingOperation.progress < 0.9f)
				yield return null;

			// Desaparece el cartel de Cargando
			m_loadingText.DOFade(0.0f, 1.0f).onComplete = () => { m_canGoToNextScene = true; };

			// Mientras no se pueda cambiar al nivel con carga, sigue la progresion
			while (!m_canGoToNextScene)
				yield return null;

			// Se puede arrancar el nivel, y la referencia al nivel estará disponible para consulta
			m_loadingOperation.allowSceneActivation = true;
		}
	}
}
