/*
 * Runs the 3D gallery screen, where one character at a time is shown in one of its suits and can
 * be rotated, zoomed and reset. InitInput binds Rewired actions for each listened player, and
 * every handler does nothing unless the screen is focused. Character changes go through
 * CurrentCharacterIndex, which wraps around and skips characters whose entry in
 * m_characterSuitsStates is locked, so that array is read at the same indices as m_characters.
 * Focus swaps the gallery objects with the menu background, visibility switches the particle
 * system, and Back returns to MainDialog.
 */
using System.Runtime.InteropServices;
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using PelvaNix.Scripts;
using Velberen.ZPIW;
using Velberen.ZPIW.Data;
using static Velberen.ZPIW.Data.Enumerators;
using DG.Tweening;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Velberen.ZPIW.UI
{
	public class GaleriaDialog : UINavigationScreen
	{
		#region Fields

		[TitleAttribute("Camera parameters", null, TitleAlignments.Left, true, true)]
		public float m_cameraZoomSpeed;

		public float m_limitZoomIn;

		public float m_limitZoomOut;

		[SerializeField]
		private GameObject m_background;

		[SerializeField]
		private GameObject m_particleSystem;

		[SerializeField]
		private GameObject m_galleryObjects;

		[SerializeField]
		private Transform m_camera;

		public AudioData m_onBackSound;

		[TitleAttribute("Character parameters", null, TitleAlignments.Left, true, true)]
		public float m_rotationSpeed;

		[SerializeField]
		private GalleryCharacter[] m_characters;

		[SerializeField]
		private CharacterSuitsState[] m_characterSuitsStates;

		[TitleAttribute("Leyend Parameters", null, TitleAlignments.Left, true, true)]
		public HorizontalLayoutGroup m_leyenda;

		private RectTransform m_leyendRectTransform;

		/// <summary>
		/// Index shared by m_characters and m_characterSuitsStates; writes through
		/// CurrentCharacterIndex apply wrapping and lock skipping.
		/// </summary>
		private int m_currentCharacterIndex;

		private Vector3 m_originalCameraPosition;

		private Transform m_currentCharacter;
		#endregion

		#region Properties
		public int CurrentCharacterIndex
		{
			get { return this.m_currentCharacterIndex; }
			set
			{
				int num = this.m_currentCharacterIndex;
				// Out-of-range requests wrap: with four characters, -1 becomes 3 and 4 becomes 0.
				if (value < 0)
				{
					this.m_currentCharacterIndex = this.m_characters.Length - 1;
				}
				else if (value >= this.m_characters.Length)
				{
					this.m_currentCharacterIndex = 0;
				}
				else
				{
					this.m_currentCharacterIndex = value;
				}
				// Steps until an unlocked character is found, forward if the request was at or
				// above the old index, else backward. Example with four characters at index 3:
				// setting 4 wraps to 0, and if 0 is locked, 4 >= 3 moves on to 1. A request equal
				// to the old index, as ChangeSuit sends, also searches forward.
				while (!this.m_characterSuitsStates[this.m_currentCharacterIndex].CharacterUnlocked)
				{
					if (value >= num)
					{
						this.m_currentCharacterIndex++;
						if (this.m_currentCharacterIndex >= this.m_characters.Length) this.m_currentCharacterIndex = 0;
					}
					else
					{
						this.m_currentCharacterIndex--;
						if (this.m_currentCharacterIndex < 0) this.m_currentCharacterIndex = this.m_characters.Length - 1;
					}
				}
			}
		}
		#endregion

		#region Methods

		public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
		{
			base.Initialize(mainController, layerController);
			m_leyendRectTransform = m_leyenda.GetComponent<RectTransform>();
		}

		protected override void OnVisible()
		{
			base.OnVisible();
			m_particleSystem.SetActive(false);
		}

		protected override void OnInvisible()
		{
			base.OnInvisible();
			m_particleSystem.SetActive(true);
		}

		protected override void OnFocus()
		{
			base.OnFocus();
			m_galleryObjects.SetActive(true);
			m_background.SetActive(false);
		}

		public override void Show(IScreenProperties properties = null)
		{
			base.Show(properties);

			LayoutRebuilder.ForceRebuildLayoutImmediate(m_leyendRectTransform);
		}

		protected override void OnLostFocus()
		{
			base.OnLostFocus();
			if (m_galleryObjects != null)
			{
				m_galleryObjects.SetActive(false);
			}
			m_background.SetActive(true);
		}

		private void Start()
		{
			// Records the camera start for SetToOrigin and the transform of the starting
			// character's current suit, which ChangeCharacter later hides.
			this.m_originalCameraPosition = this.m_camera.position;
			this.m_currentCharacter = m_characters[CurrentCharacterIndex].CurrentSuit;
		}

		/// <summary>
		/// The optional parameter lets option buttons and ChangeCharacter call it without input
		/// data; both tweens take half a second, turning the character to 180 degrees about y.
		/// </summary>
		public void SetToOrigin([Optional] InputActionEventData data)
		{
			if (this.IsFocused)
			{
				m_currentCharacter.DORotate(new Vector3(0f, 180f, 0f), 0.5f);
				m_camera.DOMove(m_originalCameraPosition, 0.5f);
			}
		}

		/// <summary>
		/// Confirm cycles suits, Start resets the view and the two gallery actions step characters;
		/// zoom and rotation are bound as axis events and scale their steps by Time.deltaTime.
		/// </summary>
		protected override void InitInput()
		{
			for (int i = 0; i < m_playersInput.Count; i++)
			{
				m_playersInput[i].AddInputEventDelegate(ToMainDialog, Rewired.UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Back");
				m_playersInput[i].AddInputEventDelegate(SetToOrigin, Rewired.UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Start");
				m_playersInput[i].AddInputEventDelegate(ChangeSuit, Rewired.UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "Confirm");
				m_playersInput[i].AddInputEventDelegate(ChangeCharacterLeft, Rewired.UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "GalleryChangeCharacter_L");
				m_playersInput[i].AddInputEventDelegate(ChangeCharacterRight, Rewired.UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "GalleryChangeCharacter_R");
				m_playersInput[i].AddInputEventDelegate(ZoomIn, Rewired.UpdateLoopType.Update, InputActionEventType.Axis, "ZoomIn");
				m_playersInput[i].AddInputEventDelegate(ZoomOut, Rewired.UpdateLoopType.Update, InputActionEventType.Axis, "ZoomOut");
				m_playersInput[i].AddInputEventDelegate(LeftRotateCharacter, Rewired.UpdateLoopType.Update, InputActionEventType.Axis, "RotateCharacterLeft");
				m_playersInput[i].AddInputEventDelegate(RightRotateCharacter, Rewired.UpdateLoopType.Update, InputActionEventType.Axis, "RotateCharacterRight");
			}
		}

		protected override void DisableInput()
		{
			for (int i = 0; i < m_playersInput.Count; i++)
			{
				m_playersInput[i].RemoveInputEventDelegate(ToMainDialog);
				m_playersInput[i].RemoveInputEventDelegate(ChangeCharacterLeft);
				m_playersInput[i].RemoveInputEventDelegate(ChangeCharacterRight);
				m_playersInput[i].RemoveInputEventDelegate(ZoomIn);
				m_playersInput[i].RemoveInputEventDelegate(ZoomOut);
				m_playersInput[i].RemoveInputEventDelegate(LeftRotateCharacter);
				m_playersInput[i].RemoveInputEventDelegate(RightRotateCharacter);
				m_playersInput[i].RemoveInputEventDelegate(ChangeSuit);
			}
		}

		/// <summary>
		/// Advances the suit index with wraparound. A locked target, or a single suit where the
		/// index cannot change, drops the index back to suit 0 and shows suit 0 if it was not shown.
		/// </summary>
		private void ChangeSuit(InputActionEventData data)
		{
			if (!this.IsFocused)
			{
				return;
			}
			// Kept to tell whether the suit index actually moved; with a single suit, 0 + 1 wraps
			// back to 0.
			int prevIndex = m_characters[CurrentCharacterIndex].m_currentSuitIndex;
			Debug.Log("> CHANGE SUIT; prevIndex: " + prevIndex);
			this.m_characters[this.m_currentCharacterIndex].m_currentSuitIndex++;
			if (this.m_characters[this.m_currentCharacterIndex].m_currentSuitIndex >= this.m_characters[this.m_currentCharacterIndex].m_suits.Count)
			{
				Debug.Log("> CHANGE SUIT; Llega hasta el limite de trajes y lo pone a 0");
				m_characters[m_currentCharacterIndex].m_currentSuitIndex = 0;
			}
			// ver si el traje esta desbloqueado
			// ver qué traje es.
			CharacterSuitsState characterSuitsState = this.m_characterSuitsStates[this.m_currentCharacterIndex];
			// The suit id comes from the state list at the same index as GalleryCharacter.m_suits,
			// so both suit lists must be in the same order.
			string currentSuitToBeShown = characterSuitsState.m_suits[m_characters[CurrentCharacterIndex].m_currentSuitIndex].m_id;
			Debug.Log("> CHANGE SUIT; El string currentSuitToBeShon es '" + currentSuitToBeShown + "'");
			// averiguar si el traje está desbloqueado, true,si no false
			bool isSuitUnlocked = characterSuitsState.IsSuitUnlocked(currentSuitToBeShown);
			Debug.Log("> CHANGE SUIT; isSuitUnlocked: " + isSuitUnlocked);
			// Example with three suits at index 2: the index wraps to 0 and, if that suit is
			// unlocked, ChangeCharacter(0, true) swaps in the new suit transform.
			if (prevIndex != m_characters[CurrentCharacterIndex].m_currentSuitIndex && isSuitUnlocked)
			{
				ChangeCharacter(0, true, data);
			}
			else
			{
				// Example: index 1 with suit 2 locked drops to 0 and redraws; index 0 with suit 1
				// locked stays at 0 without a redraw.
				m_characters[CurrentCharacterIndex].m_currentSuitIndex = 0;
				if (prevIndex != 0)
				{
					ChangeCharacter(0, true, data);
				}
			}
		}

		public void ChangeCharacterLeft(InputActionEventData data)
		{
			if (!this.IsFocused)
			{
				return;
			}
			this.ChangeCharacter(-1, false, data);
		}

		public void ChangeCharacterRight(InputActionEventData data)
		{
			if (!this.IsFocused)
			{
				return;
			}
			this.ChangeCharacter(1, false, data);
		}

		/// <summary>
		/// changeAmount goes through CurrentCharacterIndex, so wrapping and lock skipping decide
		/// the target; forced is set by ChangeSuit, which passes 0 to redraw the same character in
		/// its new suit.
		/// </summary>
		private void ChangeCharacter(int changeAmount, bool forced, InputActionEventData data)
		{
			if (!this.IsFocused)
			{
				return;
			}
			int num = this.CurrentCharacterIndex;
			this.CurrentCharacterIndex += changeAmount;
			// An unchanged index on a normal press means no other character is unlocked, so the
			// player gets an error vibration instead; playerId 0 maps to Player1 and every other
			// id to Player2.
			if (num == this.CurrentCharacterIndex && !forced)
			{
				PlayerVibration player = data.playerId == 0 ? PlayerVibration.Player1 : PlayerVibration.Player2;
				PelvaNix.Scripts.Singleton<PelvaNix.VibrationManager.VibrationManager>.Instance.SetVibration(VibrationType.ErrorMunicion, player);
				return;
			}
			m_currentCharacter.gameObject.SetActive(false);
			m_currentCharacter = m_characters[m_currentCharacterIndex].CurrentSuit;
			m_currentCharacter.gameObject.SetActive(true);
			SetToOrigin(new InputActionEventData());
		}

		public void ZoomIn([Optional] InputActionEventData data)
		{
			if (this.IsFocused)
			{
				// Moves along the camera's forward by speed times frame time; only the world z of
				// the result is tested, and a step reaching m_limitZoomIn is dropped whole, so the
				// camera stops short of the limit.
				Vector3 vector = this.m_camera.position + this.m_camera.forward * this.m_cameraZoomSpeed * Time.deltaTime;
				if (vector.z >= this.m_limitZoomIn)
				{
					return;
				}
				this.m_camera.position = vector;
			}
		}

		public void ZoomOut([Optional] InputActionEventData data)
		{
			if (this.IsFocused)
			{
				// Same as ZoomIn in reverse, with m_limitZoomOut as a lower bound on z.
				Vector3 vector = this.m_camera.position - this.m_camera.forward * this.m_cameraZoomSpeed * Time.deltaTime;
				if (vector.z <= this.m_limitZoomOut)
				{
					return;
				}
				this.m_camera.position = vector;
			}
		}

		private void LeftRotateCharacter(InputActionEventData data)
		{
			if (this.IsFocused)
			{
				// Rotates by the up vector times speed and frame time; left adds degrees, right
				// subtracts them.
				this.m_currentCharacter.Rotate(this.m_currentCharacter.up * this.m_rotationSpeed * Time.deltaTime);
			}
		}

		private void RightRotateCharacter(InputActionEventData data)
		{
			if (this.IsFocused)
			{
				this.m_currentCharacter.Rotate(-this.m_currentCharacter.up * this.m_rotationSpeed * Time.deltaTime);
			}
		}

		private void ToMainDialog(InputActionEventData data)
		{
			if (this.IsFocused)
			{
				// The back sound plays before MainDialog is requested from the main controller.
				AudioManager.Instance.Play(this, m_onBackSound, false, null, default(Vector3));
				this.m_mainController.ShowScreen("MainDialog", null);
			}
		}
		#endregion
	}
}
