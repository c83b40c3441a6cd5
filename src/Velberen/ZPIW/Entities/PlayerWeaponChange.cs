/*
 * Keeps one weapon active out of the m_weapons array and cycles it in response to two Rewired
 * button actions, skipping weapons whose ammo for this player is used up. OnEnable registers the
 * two input handlers and OnDisable removes them. Start reads the pause flag and sets the starting
 * state: all weapons hidden, index 0 shown and the change event raised. Both handlers check pause,
 * death, permission and the in-progress flag shared with PlayerShooting before calling
 * ChangePlayerWeapon. That method steps the index through ChangeWeaponIndex with wraparound. A
 * player number below 1 selects player-1 ammo and vibration, and any other value selects player 2.
 */
using Velberen.Plugins.Utils;
using PelvaNix;
using PelvaNix.VibrationManager;
using PelvaNix.Scripts;
using Rewired;
using UnityEngine;
using PlayerVibration = Velberen.ZPIW.Data.Enumerators.PlayerVibration;
using VibrationType = Velberen.ZPIW.Data.Enumerators.VibrationType;

namespace Velberen.ZPIW.Entities
{
    [RequireComponent(typeof(PlayerStateManager))]
    [RequireComponent(typeof(PlayerShooting))]
    
    public class PlayerWeaponChange : MonoBehaviour
    {
        /// <summary>
        /// Must be true for either input handler to act; InitializeWeaponChange sets it to true at
        /// Start.
        /// </summary>
        public BoolVariable m_playerCanChangeWeapon;
        public GameEvent m_playerWeaponChange;
        public Plugins.Data.AudioData m_ammoErrorSound;
        public Weapon[] m_weapons;

        /// <summary>
        /// Read only for its dead flag in the input handlers. PlayerHealthManager is not in the
        /// RequireComponent list, so it must be on the same object or the handlers fail.
        /// </summary>
        [HideInInspector] private PlayerHealthManager m_playerHealthManager;
        private Plugins.Utils.IntReference m_playerNumber;
        private Player m_playerInput;
        /// <summary>
        /// Flag object taken from PlayerShooting. It is true while a change is running, and the
        /// handlers refuse new change input until it is cleared.
        /// </summary>
        private BoolVariable m_playerIsChangingWeapon;
        private BoolVariable m_isPaused;

        //Index que representa el arma actual
        private int m_currentWeaponIndex;
        
        private void Start()
        {
            m_isPaused = GetComponent<PlayerStateManager>().m_isPaused;
            InitializeWeaponChange();
        }
        
        private void OnEnable()
        {
            // Unity calls OnEnable before Start, so m_playerNumber is already set when
            // ChangePlayerWeapon later reads it.
            InitInput();
        }
        
        private void OnDisable()
        {
            // Removes the same two delegates InitInput added, so a disabled player ignores change
            // buttons; re-enabling adds them again.
            m_playerInput.RemoveInputEventDelegate(OnChangeToRightWeapon);
            m_playerInput.RemoveInputEventDelegate(OnChangeToLeftWeapon);
        }

        private void InitInput()
        {
            m_playerNumber = GetComponent<PlayerStateManager>().m_playerNumber;
            // The Rewired player id is the raw player number value, e.g. 0 for the first player.
            m_playerInput = ReInput.players.GetPlayer(m_playerNumber.Value);
            // ButtonJustPressed fires once per press, so holding the button changes weapon only
            // once.
            m_playerInput.AddInputEventDelegate(OnChangeToRightWeapon, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "ChangeToRightWeapon");
            m_playerInput.AddInputEventDelegate(OnChangeToLeftWeapon, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed, "ChangeToLeftWeapon");
        }

        //Inicializar las variables necesarias para el cambio de arma.
        private void InitializeWeaponChange()
        {
            m_playerIsChangingWeapon = GetComponent<PlayerShooting>().m_playerIsChangingWeapon;
            
            m_playerIsChangingWeapon.Value = false;
            m_playerCanChangeWeapon.Value = true;
            m_playerHealthManager = GetComponent<PlayerHealthManager>();
            
            //Desactivar todas las armas al principio
            foreach (var t in m_weapons)
            {
                // Hiding every weapon and then showing index 0 leaves exactly one weapon active;
                // m_weapons needs at least one element or the index 0 access throws.
                t.gameObject.SetActive(false);
            }

            //Variable que representa el arma inicial en el array y activar el objeto de esta arma
            m_currentWeaponIndex = 0;
            m_weapons[m_currentWeaponIndex].gameObject.SetActive(true);

            // Lets listeners pick up the starting weapon, just as they do after each later change.
            m_playerWeaponChange.Raise();
        }

        private void OnChangeToRightWeapon(InputActionEventData data)
        {
            // A change already in progress blocks a second one, as do pause, death, or the
            // permission flag being false.
            if (!m_isPaused.Value && !m_playerHealthManager.m_playerIsDead.Value && m_playerCanChangeWeapon.Value && !m_playerIsChangingWeapon.Value)
            {
                // Direction 1 moves to the next higher index and -1 to the next lower, both
                // wrapping.
                ChangePlayerWeapon(1);
            }
        }
        
        private void OnChangeToLeftWeapon(InputActionEventData data)
        {
            if (!m_isPaused.Value && !m_playerHealthManager.m_playerIsDead.Value && m_playerCanChangeWeapon.Value && !m_playerIsChangingWeapon.Value)
            {
                ChangePlayerWeapon(-1);
            }
        }

        /*
         * Método que se llama al pulsar el botón de cambiar de arma.
         */
        public void ChangePlayerWeapon(int direction)
        {
            // If no weapon has ammo, the starting weapon is reactivated and the changing flag is
            // cleared after the search.
            m_playerIsChangingWeapon.Value = true;
            // The current weapon stops firing and is hidden before the search; if no candidate
            // qualifies, the same weapon is shown again below.
            m_weapons[m_currentWeaponIndex].StopShooting();
            m_weapons[m_currentWeaponIndex].gameObject.SetActive(false);

            Data.Ammo currentAmmo;
            
            // The starting index is kept both to restore it and to detect that no real change
            // happened.
            int auxWeaponIndex = m_currentWeaponIndex;
            bool changeWeapon = false;
            // Stepping once before the loop makes the first candidate the neighbour rather than
            // the current weapon.
            ChangeWeaponIndex(direction);
            
            // Checks up to Length candidates. With 3 weapons starting at 0 and direction 1 it
            // tests 1, then 2, then 0, so the starting weapon is tried last and can be picked
            // again if it has ammo.
            for (int i = 0; i < m_weapons.Length && !changeWeapon; i++)
            {
                if (m_playerNumber.Value < 1)
                {
                    currentAmmo = m_weapons[m_currentWeaponIndex].m_stats.m_ammoPlayer1;
                }
                else
                {
                    currentAmmo = m_weapons[m_currentWeaponIndex].m_stats.m_ammoPlayer2;
                }

                // Without ammo, the search moves on in the same direction.
                if (!currentAmmo.CheckAmmo()) 
                {
                    ChangeWeaponIndex(direction);
                }
                else
                {
                    // First weapon with ammo: it is shown, listeners are notified, the flag is
                    // cleared and the loop stops.
                    m_weapons[m_currentWeaponIndex].gameObject.SetActive(true);
                    m_playerWeaponChange.Raise();
                    m_playerIsChangingWeapon.Value = false;
                    changeWeapon = true;

                    if (m_playerNumber.Value < 1)
                    {
                        VibrationManager.Instance.SetVibration(VibrationType.CambiarArma, PlayerVibration.Player1);
                    }
                    else
                    {
                        VibrationManager.Instance.SetVibration(VibrationType.CambiarArma, PlayerVibration.Player2);
                    }
                }
            }

            // No candidate had ammo, not even the starting one. The old index is restored and its
            // weapon shown again, and no change event is raised.
            if (!changeWeapon)
            {
                m_currentWeaponIndex = auxWeaponIndex;
                m_weapons[m_currentWeaponIndex].gameObject.SetActive(true);
                m_playerIsChangingWeapon.Value = false;
            }

            // The ammo-error vibration and sound play whenever the search ends on the starting
            // index. That happens when no weapon had ammo, and also when the loop wrapped back to
            // a starting weapon that still has ammo. With a single weapon it happens on every
            // press.
            if (m_currentWeaponIndex == auxWeaponIndex)
            {
                if (m_playerNumber.Value < 1)
                {
                    VibrationManager.Instance.SetVibration(VibrationType.ErrorMunicion, PlayerVibration.Player1); 
                }
                else
                {
                    VibrationManager.Instance.SetVibration(VibrationType.ErrorMunicion, PlayerVibration.Player2); 
                }
                AudioManager.Instance.PlayOneShot(this, m_ammoErrorSound);
            }
        }

        /* Método que actualiza el index del arma actual al siguiente/anterior arma. 
         * Si es mayor que el tamaño del array, se comprueba con las condiciones.
         */
        private void ChangeWeaponIndex(int direction)
        {
            // The wrap assumes a step of 1 or -1, as the handlers pass: with 4 weapons, 3+1=4
            // becomes 0 and 0-1=-1 becomes 3.
            m_currentWeaponIndex += direction;

            if (m_currentWeaponIndex == m_weapons.Length)
                m_currentWeaponIndex = 0;
            else if (m_currentWeaponIndex < 0)
                m_currentWeaponIndex = m_weapons.Length - 1;
        }
        
        public void ChangeToSpecificPlayerWeapon(int index)
        {
            // Jumps straight to a given index without checking ammo or triggering vibration. An
            // out-of-range index falls back to 0, e.g. 7 with 3 weapons selects 0.
            m_playerIsChangingWeapon.Value = true;
            m_weapons[m_currentWeaponIndex].gameObject.SetActive(false);
            
            m_currentWeaponIndex = index;

            if (m_currentWeaponIndex >= m_weapons.Length || m_currentWeaponIndex < 0)
                m_currentWeaponIndex = 0;
            
            m_weapons[m_currentWeaponIndex].gameObject.SetActive(true);
            
            m_playerWeaponChange.Raise();
            
            m_playerIsChangingWeapon.Value = false;
        }
    }
}
