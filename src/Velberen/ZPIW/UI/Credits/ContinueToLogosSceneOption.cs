using Velberen.ZPIW.Data;
using DG.Tweening;
using Rewired;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Velberen.ZPIW.UI.Credits
{
    /// <summary>
    /// Provocará que termine el juego y se carguen los siguientes.
    /// </summary>
    public class ContinueToLogosSceneOption : MonoBehaviour, IPointerDownHandler
    {
        public GlobalGameStats m_globalGameStats;

        // La imagen negra del fade to black.
        public UnityEngine.UI.Image m_fade;
        public GameObject m_zpiwInputManager;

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
        }

        private void OnEnable()
        {
            for (int i = 0; i < m_playerInputs.Length; i++)
            {
                m_playerInputs[i].AddInputEventDelegate(GoToLogos, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
            }
        }

        private void OnDisable()
        {
            for (int i = 0; i < m_playerInputs.Length; i++)
            {
                m_playerInputs[i].RemoveInputEventDelegate(GoToLogos);
            }
        }

        public void GoToLogos(InputActionEventData data)
        {
            if (!m_alreadySelected)
            {
                m_alreadySelected = true;
                m_fade.gameObject.SetActive(true);
                // A 3-second fade, and the save runs only once it ends.
                m_fade.DOFade(1.0f, 3f).onComplete = LoadNextScene;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            GoToLogos(new InputActionEventData());
        }

        void LoadNextScene()
        {
            PersistentDataManager.Instance.SaveData();
            // Sets the next level to 0 before loading the Loading scene.
            m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = 0;
            SceneManager.LoadScene("Loading");
        }
    }
}
