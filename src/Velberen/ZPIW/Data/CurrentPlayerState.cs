/*
 * Shared asset holding a single PlayerState reference, made from the States menu.
 */
using UnityEngine;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "States/CurrentPlayerState")]
    public class CurrentPlayerState : ScriptableObject
    {
        public PlayerState m_playerState;
    }
}
