/*
 * Shared bool asset, created from the Variables/Bool asset menu.
 */
#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [CreateAssetMenu(menuName = "Variables/Bool")]
    public class BoolVariable : GenericVariable<bool> { }
}
