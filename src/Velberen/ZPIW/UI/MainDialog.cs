/*
 * Drives the main menu screen. Initialize enables the Menu and Default map categories for listened
 * players whose maps include category 1, and InitInput binds Up and Down to step the selection.
 * OnIndexChanged places the focus marker just left of the selected option and the gas marker on
 * it. SetMainMenuView, called from Show and from MainMenuManager, fades the menu canvas group and
 * slides and fades the group artwork with DOTween, using the transition fields.
 */
using UnityEngine.UI;
using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Data;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
	public class MainDialog : UINavigationScreen
	{
		#region Fields
		public GlobalGameStats m_globalGameStats;
		public RectTransform m_focus;
		public RectTransform m_gas;

		[TitleAttribute("Redesigned Menu parameters", null, TitleAlignments.Left, true, true)]
		public CanvasGroup m_mainMenuCanvasGroup;
		public HorizontalLayoutGroup m_mainMenuLeyend;
		public Image m_groupArtwork;
		public GameObject m_titleScreenParticleSystem;
		public GameObject m_backIcon;
		private RectTransform m_leyendRectTransform;

		[FoldoutGroup("Main Menu Transition Parameters")]
		public float m_mainMenuFadeInDuration = 0.25f;

		[FoldoutGroup("Main Menu Transition Parameters")]
		public Ease m_mainMenuFadeInEase = Ease.OutCirc;

		[FoldoutGroup("Main Menu Transition Parameters")]
		public float m_mainMenuFadeOutDuration = 0.15f;

		[FoldoutGroup("Main Menu Transition Parameters")]
		public Ease m_mainMenuFadeOutEase = Ease.InOutSine;

		[FoldoutGroup("Main Menu Transition Parameters")]
		public float m_mainMenuGroupDistance = 50f;

		[FoldoutGroup("Main Menu Transition Parameters")]
		public float m_mainMenuGroupDelay = 1f;

		/// <summary>
		/// Current tweens, completed with Kill(true) before being replaced so their end values
		/// apply.
		/// </summary>
		private Tween m_mainMenuFadeTween;
		private Sequence m_mainMenuGroupFadeTween;
		#endregion

		#region Methods

		public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
		{
			base.Initialize(mainController, layerController);
			for (int i = 0; i < m_playersInput.Count; i++)
			{
				if (m_playersInput[i].controllers.maps.ContainsMapInCategory(1))
				{
					foreach (Rewired.ControllerMap controllerMap in m_playersInput[i].controllers.maps.GetAllMapsInCategory("Menu"))
					{
						controllerMap.enabled = true;
					}
					foreach (Rewired.ControllerMap controllerMap2 in m_playersInput[i].controllers.maps.GetAllMapsInCategory("Default"))
					{
						controllerMap2.enabled = true;
					}
				}
			}
			
			m_leyendRectTransform = m_mainMenuLeyend.GetComponent<RectTransform>();
		}

		protected override void OnFocus()
		{
			base.OnFocus();
		}

		protected override void OnLostFocus()
		{
			base.OnLostFocus();

		}

		protected override void InitInput()
		{
			for (int i = 0; i < m_playersInput.Count; i++)
			{
				m_playersInput[i].AddInputEventDelegate(this.ToPreviousOption, Rewired.UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Up");
				m_playersInput[i].AddInputEventDelegate(this.ToNextOption, Rewired.UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Down");
			}
		}

		protected override void DisableInput()
		{
			for (int i = 0; i < m_playersInput.Count; i++)
			{
				m_playersInput[i].RemoveInputEventDelegate(this.ToPreviousOption);
				m_playersInput[i].RemoveInputEventDelegate(this.ToNextOption);
			}
		}

		private void ToNextOption(InputActionEventData data)
		{
			this.IncreaseIndex(1, data.playerId);
		}

		private void ToPreviousOption(InputActionEventData data)
		{
			this.DecreaseIndex(1, data.playerId);
		}

		protected override void OnPropertiesSet()
		{
		}

		protected override void OnIndexChanged()
		{
			if (!m_focus.gameObject.activeInHierarchy)
			{
				m_focus.gameObject.SetActive(true);
			}
			// With centered pivots this puts the focus's right edge on the option's left edge: an
			// option at x 100 and 200 wide with a 40 wide focus gives 100 - 20 - 100 = -20.
			m_focus.localPosition = new Vector2
				(
					m_options[m_currentIndex].transform.localPosition.x - m_focus.sizeDelta.x / 2f
						- m_options[m_currentIndex].GetComponent<RectTransform>().sizeDelta.x / 2f,
					m_options[m_currentIndex].transform.localPosition.y
				);
			m_gas.localPosition = m_options[m_currentIndex].transform.localPosition;
		}

		public override void Show(IScreenProperties properties = null)
		{
			base.Show(properties);
			SetMainMenuView(true);
		}

		public override void Hide()
		{
			base.Hide();
		}

		public void SetMainMenuView(bool show)
		{
			// The legend layout is rebuilt on every call, even when no fade follows.
			LayoutRebuilder.ForceRebuildLayoutImmediate(m_leyendRectTransform);
			// Already at the requested alpha: no tween starts.
			if (show && m_mainMenuCanvasGroup.alpha == 1f || !show && m_mainMenuCanvasGroup.alpha == 0f)
			{
				return;
			}

			// Defaults describe hiding; show switches to the fade-in alpha, duration and ease.
			float finalAlpha = 0f;
			float fadeDuration = m_mainMenuFadeOutDuration;
			Ease fadeEase = m_mainMenuFadeOutEase;
			if (show)
			{
				finalAlpha = 1f;
				fadeDuration = m_mainMenuFadeInDuration;
				fadeEase = m_mainMenuFadeInEase;
			}

			// Completing the old tweens first puts the artwork at their end position, which the
			// next lines read as the base x.
			m_mainMenuFadeTween.Kill(true);
			m_mainMenuFadeTween = m_mainMenuCanvasGroup
				.DOFade(finalAlpha, fadeDuration)
				.SetEase(fadeEase);

			m_mainMenuGroupFadeTween.Kill(true);
			m_mainMenuGroupFadeTween = DOTween.Sequence();
			Color orginalColor = new Color(1f, 1f, 1f, 0f);
			float endPositionX = m_groupArtwork.transform.localPosition.x;

			// Example with artwork at x 0 and distance 50: showing jumps it to 50, clear, and
			// tweens it back to 0; hiding tweens it from 0 to 50.
			if (show)
			{
				// Move object to the right and make it transparent so it can come again 
				m_groupArtwork.transform.localPosition += Vector3.right * m_mainMenuGroupDistance;
				m_groupArtwork.color = orginalColor;
			}
			else
			{
				endPositionX += m_mainMenuGroupDistance;
			}

			// Both artwork tweens start at m_mainMenuGroupDelay inside the sequence, so the
			// artwork lags behind the canvas fade that begins at once.
			m_mainMenuGroupFadeTween.Insert(m_mainMenuGroupDelay,
				m_groupArtwork.transform.DOLocalMoveX(endPositionX, fadeDuration).SetEase(fadeEase));
			m_mainMenuGroupFadeTween.Insert(m_mainMenuGroupDelay, m_groupArtwork.DOFade(finalAlpha, fadeDuration).SetEase(fadeEase));
		}
		#endregion
	}
}
