/*
 * Rotates a ring of weapon icons among slot positions captured at Start, so that the icon landing
 * in the last slot is shown as selected. On a weapon change, a step of -1, 0 or +1 is worked out
 * from the new and previous weapon ids. Moves are queued on each WeaponUI and then all are
 * started, and the ammo counter switches to the current player's ammo. Slot indices wrap around
 * the ends of the array.
 */
using DG.Tweening;
using Velberen.ZPIW.Data;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.UI
{
    public class PlayerWeaponUI : MonoBehaviour
    {
        public CurrentWeapon m_currentWeapon;
        public AmmoCounter m_playerWeaponAmmoCounter;
        
        /// <summary>
        /// The icons' array order sets the slot order. The last slot is the one that marks an icon
        /// as selected.
        /// </summary>
        [InfoBox("El arma por defecto siempre tiene que ser la última de la lista", InfoMessageType.Info)]
        [SerializeField] private WeaponUI[] m_weapons;
        
        public float m_changeTime;
        public Ease m_ease = Ease.Linear;
        
        /// <summary>
        /// Id of the weapon shown before this change. It starts at 0.
        /// </summary>
        private int m_previousWeaponId;
        private Vector3[] m_positions;

        private void Start()
        {
            m_positions = new Vector3[m_weapons.Length];
            // Each icon's starting local position becomes a slot, and each icon begins in the slot
            // matching its array index.
            for (int i = m_positions.Length - 1; i >= 0; i--)
            {
                m_positions[i] = Vector3.zero;
                m_positions[i] = m_weapons[i].transform.localPosition;

                m_weapons[i].m_lastPositionIndex = i;
            }
        }

        public void ChangePlayerWeaponUI()
        {
            WeaponStats weapon = m_currentWeapon.m_weapon.m_stats;

            SetDisplacements(GetDisplacementsAmount(weapon.m_id));
            AnimateChange();
            m_previousWeaponId = weapon.m_id;
            // A player number below 1 uses the player 1 ammo; any other uses player 2.
            if (m_currentWeapon.m_playerNumber.Value < 1)
            {
                m_playerWeaponAmmoCounter.m_ammo = weapon.m_ammoPlayer1;
            }
            else
            {
                m_playerWeaponAmmoCounter.m_ammo = weapon.m_ammoPlayer2;
            }
            m_playerWeaponAmmoCounter.SetCurrentAmmoInText();
        }

        private int GetDisplacementsAmount(int newId)
        {
            // A gap of more than one id is treated as wrapping around the ring, one step the other
            // way. Going from id 0 to id 3 returns -1, not +3.
            if (Mathf.Abs(newId - m_previousWeaponId) > 1)
            {
                if (newId < m_previousWeaponId)
                {
                    return 1;
                }
                else if (newId > m_previousWeaponId)
                {
                    return -1;
                }
            }

            // For adjacent ids the step follows the change in id, and the same id gives 0, which
            // queues no moves.
            if (newId < m_previousWeaponId)
            {
                return -1;
            }
            else if (newId > m_previousWeaponId)
            {
                return 1;
            }
            return 0;
        }

        private void SetDisplacements(int displacementsAmount)
        {
            bool _lastDisplacement;
            // _posIndex is the offset, in steps, from the icon's slot before this change.
            int _posIndex = 1;
            for (int i = 0; i < m_weapons.Length; i++)
            {
                for (int j = 1; j <= System.Math.Abs(displacementsAmount); j++)
                {
                    if (displacementsAmount<0)
                    {
                        _posIndex = j*-1;
                    }
                    else
                    {
                        _posIndex = j;
                    }

                    // A step that lands in the last slot is flagged as selected, so the icon grows
                    // and turns white on that move.
                    if (GetIndex(m_weapons[i].m_lastPositionIndex, _posIndex) == m_weapons.Length - 1)
                    {
                        _lastDisplacement = true;
                    }
                    else
                    {
                        _lastDisplacement = false;
                    }
                    // One move is queued per step, each to the slot that step reaches. With a step
                    // size of 1, each icon gets exactly one move.
                    m_weapons[i].AddDisplacement(m_positions[GetIndex(m_weapons[i].m_lastPositionIndex, _posIndex)], m_changeTime, _lastDisplacement, m_ease);
                }

                // The stored slot is updated only after queuing, so the offsets above are all
                // measured from the old slot.
                m_weapons[i].m_lastPositionIndex = GetIndex(m_weapons[i].m_lastPositionIndex, displacementsAmount);
            }
        }

        private void AnimateChange()
        {
            for (int i = 0; i < m_weapons.Length; i++)
            {
                m_weapons[i].Animate();
            }
        }


        /// <summary>
        /// Wraps by one past either end. With 4 icons, index 3 + 1 gives 0 and index 0 - 1 gives 3.
        /// </summary>
        private int GetIndex(int currentIndex, int displacementsAmount)
        {
            int _newIndex = currentIndex + displacementsAmount;
            if (_newIndex < 0)
            {
                _newIndex = m_weapons.Length - 1;
            }
            else if (_newIndex > m_weapons.Length - 1)
            {
                _newIndex = 0;
            }
            return _newIndex;
        }
    }
}
