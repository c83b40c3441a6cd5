/*
 * A vertical menu of cinematics. Up and down input steps through the inherited option list, and a
 * focus marker follows the height of the selected option. Choosing an option locks the menu, fades
 * to black, stores the chosen index in the shared game stats and loads the viewer scene. InitInput
 * and DisableInput register and remove the same two handlers for each player, so they must stay
 * paired.
 */
using Velberen.Plugins.Utils;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Velberen.ZPIW.UI
{
    public class CinematicViewerPanel : UINavigationScreen
    {
        public ZPIW.Data.GlobalGameStats m_globalGameStats;

        public string m_cinematicViewerSceneId;

        public RectTransform m_focus;

        public FadeTrigger m_fade;

        protected override void InitInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                // Up moves to the previous option and Down to the next, one step each, for
                // whichever player pressed.
                m_playersInput[i].AddInputEventDelegate(ToPreviousOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Up");
                m_playersInput[i].AddInputEventDelegate(ToNextOption, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Down");
            }
        }

        protected override void DisableInput()
        {
            for (int i = 0; i < m_playersInput.Count; i++)
            {
                m_playersInput[i].RemoveInputEventDelegate(ToPreviousOption);
                m_playersInput[i].RemoveInputEventDelegate(ToNextOption);
            }
        }

        void ToNextOption(InputActionEventData data)
        {
            IncreaseIndex(1, data.playerId);
        }

        void ToPreviousOption(InputActionEventData data)
        {
            DecreaseIndex(1, data.playerId);
        }

        protected override void OnIndexChanged()
        {
            // The marker may start hidden, so it is shown on the first index change.
            if (!m_focus.gameObject.activeInHierarchy)
            {
                m_focus.gameObject.SetActive(true);
            }
            // Only y is taken from the selected option, so the marker keeps its own x and lines up
            // vertically with the current entry.
            m_focus.localPosition = new Vector2(m_focus.localPosition.x, m_options[m_currentIndex].transform.localPosition.y);
        }

        public void LoadCinematic(int sceneIndex)
        {
            // Unfocusing the screen and making every option untouchable and non-navigable stops
            // further selections or movement during the two-second fade.
            IsFocused = false;
            foreach (AUIOption option in m_options)
            {
                option.m_isTouchable = false;
                option.m_isNavigable = false;
            }

            // The index write and scene load wait for the fade to finish, so the screen is fully
            // black before the scene changes.
            m_fade.OnFinishFade += () =>
            {
                m_globalGameStats.m_currentLevelOrderLine.NextLevelToLoad = sceneIndex;
               UnityEngine.SceneManagement.SceneManager.LoadScene(m_cinematicViewerSceneId);
            };

            m_fade.Fade(Color.clear, Color.black, 2f);

            //vibración
            PelvaNix.Scripts.Singleton<PelvaNix.VibrationManager.VibrationManager>.Instance.SetVibration(ZPIW.Data.Enumerators.VibrationType.BotonNormal, ZPIW.Data.Enumerators.PlayerVibration.Player1);
        }

    }
}
