/*
 * An asset holding a Weapon reference together with a player number reference.
 */
using UnityEngine;
using Velberen.Plugins.Utils;
using Velberen.ZPIW.Entities;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/CurrentWeapon")]
    public class CurrentWeapon : ScriptableObject
    {
        public Weapon m_weapon;
        public IntReference m_playerNumber;
    }
}
