using Velberen.ZPIW.Data;
using Velberen.ZPIW.Managers;
using DG.Tweening;
using Rewired;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Velberen.ZPIW.UI
{
    /// <summary>
    /// Provocará que termine el juego y se carguen los siguientes.
    /// </summary>
    public class ContinueToNextLevelOption : MonoBehaviour, IPointerDownHandler
    {
        public GlobalGameStats m_globalGameStats;

        // La imagen negra del fade to black.
        public UnityEngine.UI.Image m_fade;

        [SerializeField]
        private Plugins.Utils.IntVariable m_currentLives;

        [SerializeField]
        private Plugins.Utils.IntVariable m_currentCredits;

        [SerializeField]
        private Ammo m_currentGrenadeAmmo;

        [SerializeField]
        private Ammo m_currentHeavyMachinegunAmmo;

        [SerializeField]
        private Ammo m_currentFlamethrowerAmmo;

        [SerializeField]
        private Plugins.Utils.IntVariable m_matchGameCurrentScore;

        [SerializeField]
        private MatchGameSaveData m_saveData;

        int m_levelId;

        // Los player input.
        private Player[] m_playerInputs;

        // Si ya se ha seleccionado, no puede volver a seleccionarse.
        bool m_alreadySelected = false;

        // Elemento CanvasGroup del hijo.
        CanvasGroup m_canvasGroup;

        void Awake()
        {
            // El CanvasGroup del hijo se guarda en una variable.
            m_canvasGroup = GetComponent<CanvasGroup>();

            // El hijo empieza haciendo loop en su alpha.
            m_canvasGroup.DOFade(0.0f, 0.8f).SetLoops(-1, LoopType.Yoyo);

            // Se guardan los player inputs en una variable privada.
            m_playerInputs = ReInput.players.GetPlayers().ToArray();

            // Needs a LevelManager in the scene when this wakes up, or this line fails.
            m_levelId = FindObjectOfType<LevelManager>().m_levelData.m_levelId;
        }

        private void OnEnable()
        {
            // A todos los jugadores que tengan mapas en la categoría 1 se les activan sus mapas de la categoría "Menu".
            for (int i = 0; i < m_playerInputs.Length; i++)
            {
                // Enables the "Menu" maps only for players that have some map in category id 1.
                if (m_playerInputs[i].controllers.maps.ContainsMapInCategory(1))
                {
                    foreach (ControllerMap controllerMap in m_playerInputs[i].controllers.maps.GetAllMapsInCategory("Menu"))
                    {
                        controllerMap.enabled = true;
                    }
                }
            }

            for (int i = 0; i < m_playerInputs.Length; i++)
            {
                // Any player pressing Confirm triggers this, and the m_alreadySelected flag allows
                // only one trigger.
                m_playerInputs[i].AddInputEventDelegate(ContinueToNextLevel, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
            }
        }

        private void OnDisable()
        {
            for (int i = 0; i < m_playerInputs.Length; i++)
            {
                m_playerInputs[i].RemoveInputEventDelegate(ContinueToNextLevel);
            }
        }

        public void ContinueToNextLevel(InputActionEventData data)
        {
            if (!m_alreadySelected)
            {
                PelvaNix.Scripts.Singleton<PelvaNix.VibrationManager.VibrationManager>.Instance.SetVibration(ZPIW.Data.Enumerators.VibrationType.BotonEspecial, data.playerId == 0 ? ZPIW.Data.Enumerators.PlayerVibration.Player1 : ZPIW.Data.Enumerators.PlayerVibration.Player2);
                m_alreadySelected = true;
                m_fade.gameObject.SetActive(true);
                // The scene changes only after the fade; turning this object off during the fade
                // does not cancel it.
                m_fade.DOFade(1.0f, 0.5f).onComplete = LoadNextScene;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Pointer input uses an empty event, because the handler does not read it.
            ContinueToNextLevel(new InputActionEventData());
        }

        private void TrySaveGame()
        {
            if (LevelManager.Instance.m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                int actualLevel = LevelManager.Instance.m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad;

                //Si estoy en un nivel documentado, pues guardo con normalidad y pongo el flag de half completed
                if (actualLevel < 13)
                {
                    m_saveData.m_levelId = actualLevel;
                    m_saveData.m_existsHalfwayMatchGame = true;
                }
                else //si vengo del 12, estoy quemao, así que pongo el flag de half completed apagado y pongo el nivel en el 1 por defecto, para que el próximo guardado me resetee a nivel 1 siempre
                {
                    m_saveData.m_levelId = 1;
                    m_saveData.m_existsHalfwayMatchGame = false;
                }

                // The saved lives never drop below 2; with 0 or 1 left, the save still gets 2.
                if (m_currentLives.Value < 2)
                {
                    m_saveData.m_lives = 2;
                }
                else //sino, las que tenía
                {
                    m_saveData.m_lives = m_currentLives.Value;
                }

                m_saveData.m_credits = m_currentCredits.Value;
                m_saveData.m_grenadeAmmo = m_currentGrenadeAmmo.CurrentAmmo;
                m_saveData.m_heavyMachinegunAmmo = m_currentHeavyMachinegunAmmo.CurrentAmmo;
                m_saveData.m_flamethrowerAmmo = m_currentFlamethrowerAmmo.CurrentAmmo;
                m_saveData.m_score = m_matchGameCurrentScore.Value;
            }

            // Runs in every game mode, but the fields are only filled in Story mode.
            PersistentDataManager.Instance.SaveData();
        }

        void LoadNextScene()
        {
            // Stats are stored before the mode checks, so this happens in every mode.
            PelvaNix.Scripts.Singleton<ZPIW.Entities.SteamAchievmentsManager>.Instance.StoreStats();
            if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.ArcadeByLevel)
            {
                // In ArcadeByLevel, 0 is stored as the next level before the Loading scene.
                m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = 0;
            }
            else if (m_globalGameStats.m_currentGameMode == GlobalGameStats.GameMode.Historia)
            {
                // Achievements are set before saving, and CheckLogros also calls StoreStats on
                // Steam.
                CheckLogros();
                TrySaveGame();
            }

            SceneManager.LoadScene("Loading");
        }

        private void CheckLogros()
        {
            // Reads the last level played, not the next one; only levels 3, 6, 9 and 12 unlock
            // anything.
            switch (LevelManager.Instance.m_globalGameStats.m_currentLevelOrderLine.LastLevelPlayed)
            {
                case 3:
                    PelvaNix.Scripts.Singleton<ZPIW.Entities.SteamAchievmentsManager>.Instance.m_world1Completed = true;
                    break;
                case 6:
                    PelvaNix.Scripts.Singleton<ZPIW.Entities.SteamAchievmentsManager>.Instance.m_world2Completed = true;
                    break;
                case 9:
                    PelvaNix.Scripts.Singleton<ZPIW.Entities.SteamAchievmentsManager>.Instance.m_world3Completed = true;
                    break;
                case 12:
                    PelvaNix.Scripts.Singleton<ZPIW.Entities.SteamAchievmentsManager>.Instance.m_world4Completed = true;
                    break;
            }

            Steamworks.SteamUserStats.StoreStats();
        }
    }
}
