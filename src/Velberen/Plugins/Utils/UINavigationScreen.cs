/*
 * Base for controller-driven menu screens: it keeps an array of options with one focused index and
 * listens to the Rewired players picked by a flag mask. Focus arrives when the screen shows with
 * no entry animation or when that animation ends, and leaves on hide; gaining or losing focus
 * starts or stops input on the screen and on every option. Index moves skip non-navigable options,
 * wrap only when m_circular is set, and play a sound and vibrate the pad of the player who moved.
 * Subclasses provide InitInput and DisableInput.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Velberen.Plugins.Data;
using PelvaNix.Scripts;
using PelvaNix.VibrationManager;
using static Velberen.ZPIW.Data.Enumerators;

namespace Velberen.Plugins.Utils
{
    public abstract class UINavigationScreen: AUIScreenController<IScreenProperties>
    {
        /// <summary>
        /// Rebuilt from m_playersListened on Initialize and on each controller connect or
        /// disconnect while focused.
        /// </summary>
        [HideInInspector]
        public List<Rewired.Player> m_playersInput = default;
        /// <summary>
        /// Starts at 0; read and written through CurrentIndex.
        /// </summary>
        protected int m_currentIndex = default;
        [TitleAttribute("General")]
        public bool m_circular = default;
        public bool m_restartOnEnable = default;
        public AudioData m_onSetIndexSound = default;
        [EnumToggleButtons]
        public PlayersList m_playersListened = default;
        public AUIOption [] m_options = default;

        private bool m_isFocused = default;

        /// <summary>
        /// The setter calls OnFocus or OnLostFocus on every assignment, even when the value does
        /// not change, so setting true twice starts input twice.
        /// </summary>
        public bool IsFocused
        { 
            get 
            {
                return m_isFocused;
            }

            set 
            {
                m_isFocused = value;

                if (m_isFocused)
                {
                    OnFocus();
                }
                else
                {
                    OnLostFocus();
                }
            }
        }

        protected int CurrentIndex
        {
            get
            {
                return m_currentIndex;
            }
            // Equal values return early. Out-of-range values wrap only when m_circular is set, and
            // then always to the opposite end: with 4 options, 5 becomes 0, not 1; without
            // wrapping the index stays put.
            set
            {
                if (value == m_currentIndex)
                {
                    return;
                }

                if(value > m_options.Length - 1)
                {
                    if (m_circular)
                    {
                        m_currentIndex = 0;
                    }
                }
                else if(value < 0)
                {
                    if (m_circular)
                    {
                        m_currentIndex = m_options.Length - 1;
                    }
                }
                else
                {
                    m_currentIndex = value;
                }
            }
        }

        /// <summary>
        /// Bit flags: All is P1 | P2, so both players are listened to.
        /// </summary>
        [System.Flags]
        public enum PlayersList
        {
            P1 = 0x1,
            P2 = 0x2,
            All = P1 | P2
        }

        /// <summary>
        /// Subscribes to Rewired controller connect and disconnect events, then gives each option
        /// its array index.
        /// </summary>
        public override void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            base.Initialize(mainController, layerController);

            SetPlayersToListenTo();

            ReInput.ControllerConnectedEvent += OnControllerConnected;
            ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;

            for (int i = 0; i < m_options.Length; i++)
            {
                m_options[i].Initialize(mainController, this, i);
            }
        }
        protected abstract void InitInput();
        protected abstract void DisableInput();

        /// <summary>
        /// Only while focused: input is stopped, the player list rebuilt and input restarted, so
        /// input follows the new set of players.
        /// </summary>
        protected virtual void OnControllerConnected(ControllerStatusChangedEventArgs args)
        {
            if (IsFocused)
            {
                DisableInput();
                SetPlayersToListenTo();
                InitInput();
            }
        }

        protected virtual void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
        {
            if (IsFocused)
            {
                DisableInput();
                SetPlayersToListenTo();
                InitInput();
            }
        }

        /// <summary>
        /// The P1 bit maps to Rewired player 0 and P2 to player 1; the list is replaced, not
        /// appended to.
        /// </summary>
        private void SetPlayersToListenTo()
        {
            m_playersInput = new List<Rewired.Player>();
            if ((m_playersListened & PlayersList.P1) == PlayersList.P1)
            {
                m_playersInput.Add(Rewired.ReInput.players.GetPlayer(0));
            }
            if ((m_playersListened & PlayersList.P2) == PlayersList.P2)
            {
                m_playersInput.Add(Rewired.ReInput.players.GetPlayer(1));
            }
        }

        protected virtual void OnFocus()
        {
            Debug.Log("---- UINavigationScreen --- Coge el foco, inicia Inputs; " + name);
            InitInput();
            for (int i = 0; i < m_options.Length; i++)
            {
                m_options[i].InitInput();
            }
        }

        protected virtual void OnLostFocus()
        {
            Debug.Log("---- UINavigationScreen --- Pierde el foco, desactiva Inputs; " + name);
            DisableInput();
            for (int i = 0; i < m_options.Length; i++)
            {
                m_options[i].DisableInput();
            }
        }

        protected override void OnVisible()
        {
            base.OnVisible();
            // When set, becoming visible sends the index back to option 0 through
            // OnRestartOnEnable.
            if (m_restartOnEnable)
            {
                OnRestartOnEnable();
            }
        }

        public override void Show(IScreenProperties properties = null)
        {
            base.Show(properties);

            // Without an entry animation focus comes at once; otherwise OnAnimInFinished gives it
            // when the animation ends.
            if (m_animIn == null)
            {
                IsFocused = true;
            }
        }

        public override void Hide()
        {
            // Focus is cleared before the base hide, so input stops first.
            IsFocused = false;
            base.Hide();
        }

        protected override void OnAnimInFinished()
        {
            base.OnAnimInFinished();
            IsFocused = true;
        }
        /// <summary>
        /// Empty: setting properties has no effect on navigation here.
        /// </summary>
        protected override void OnPropertiesSet()
        {
            
        }
        /// <summary>
        /// Ignored unless focused. The old option loses focus before the move and the new one gains
        /// it after; the sound plays only when visible and the index really changed, but the pad
        /// vibrates on every call: player 0 gets Player1, any other id Player2.
        /// </summary>
        public virtual void IncreaseIndex(int amount = 1, int playerId = 0)
        {
            if (IsFocused)
            {
                int previousIndex = CurrentIndex;

                m_options[CurrentIndex].IsFocused = false;
                CalculateIndex(amount);
                m_options[CurrentIndex].IsFocused = true;

                OnIndexChanged();

                if (IsVisible && previousIndex != CurrentIndex)
                {
                    AudioManager.Instance.PlayOneShot(this, m_onSetIndexSound);
                }

                if (playerId == 0)
                {
                    VibrationManager.Instance.SetVibration(VibrationType.CambiarOpcionMenu, PlayerVibration.Player1);
                }
                else
                {
                    VibrationManager.Instance.SetVibration(VibrationType.CambiarOpcionMenu, PlayerVibration.Player2);
                }
            }
        }

        /// <summary>
        /// Same as IncreaseIndex with the amount negated.
        /// </summary>
        public virtual void DecreaseIndex(int amount = 1, int playerId = 0)
        {
            if (IsFocused)
            {
                int previousIndex = CurrentIndex;

                m_options[CurrentIndex].IsFocused = false;
                CalculateIndex(-amount);
                m_options[CurrentIndex].IsFocused = true;

                OnIndexChanged();

                if (IsVisible && previousIndex != CurrentIndex)
                {
                    AudioManager.Instance.PlayOneShot(this, m_onSetIndexSound);
                }

                if (playerId == 0)
                {
                    Debug.Log("Vibra mando del jugador 1");
                    VibrationManager.Instance.SetVibration(VibrationType.CambiarOpcionMenu, PlayerVibration.Player1);
                }
                else
                {
                    Debug.Log("Vibra mando del jugador 2");
                    VibrationManager.Instance.SetVibration(VibrationType.CambiarOpcionMenu, PlayerVibration.Player2);
                }
            }
        }

        /// <summary>
        /// newIndex is used as an array index before any range check, so it must lie in
        /// 0..Length-1; a non-navigable target is refused with a warning. isForced applies the
        /// change while unfocused.
        /// </summary>
        public virtual void SetIndex(int newIndex, bool isForced = false)
        {
            if(m_options.Length > 0)
            {
                if (!m_options[newIndex].m_isNavigable)
                {
                    Debug.LogWarning("Se está intentando otorgar el focus a la opción NO NAVEGABLE " + m_options[newIndex].name);
                    return;
                }

                if (IsFocused || isForced)
                {
                    m_options[CurrentIndex].IsFocused = false;
                    CurrentIndex = newIndex;
                    m_options[CurrentIndex].IsFocused = true;

                    OnIndexChanged();
                }
            }
        }

        /// <summary>
        /// Steps by amount until a navigable option is found, at most Length more steps, so a list
        /// with none cannot loop forever. With options [A, B not navigable, C] and current 0,
        /// amount 1 goes to 1, B is skipped, and C at 2 is kept.
        /// </summary>
        private void CalculateIndex(int amount)
        {
            int startIndex = CurrentIndex;
            CurrentIndex += amount;

            for (int i = 0; i < m_options.Length; i++)
            {
                if(m_options[CurrentIndex].m_isNavigable)
                {
                    break;
                }

                CurrentIndex += amount;
            }

            // A list that does not wrap can end on a non-navigable option: focus stays where it was.
            if (!m_options[CurrentIndex].m_isNavigable)
            {
                CurrentIndex = startIndex;
            }
        }

        protected virtual void OnRestartOnEnable()
        {
            // If option 0 is not navigable, SetIndex warns and the index stays.
            SetIndex(0, true);
        }

        /// <summary>
        /// Hook for subclasses, called after each index change made by SetIndex or the step
        /// methods.
        /// </summary>
        protected virtual void OnIndexChanged()
        {

        }
    }
}
