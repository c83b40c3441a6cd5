/*
 * Shared GameObject asset, created from the Variables/GameObject asset menu.
 */
#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [CreateAssetMenu(menuName = "Variables/GameObject")]
    public class GameObjectVariable : GenericVariable<GameObject> { }
}
