/*
 * Shared string asset, created from the Variables/String asset menu.
 */
#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [CreateAssetMenu(menuName = "Variables/String")]
    public class StringVariable : GenericVariable<string> { }
}
