/*
 * Shared int asset, created from the Variables/Int asset menu.
 */
#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [CreateAssetMenu(menuName = "Variables/Int")]
    public class IntVariable : GenericVariable<int> { }
}
