/*
 * Shared Sprite asset, created from the Variables/Sprite asset menu.
 */
#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [CreateAssetMenu(menuName = "Variables/Sprite")]
    public class SpriteVariable : GenericVariable<Sprite> { }
}
