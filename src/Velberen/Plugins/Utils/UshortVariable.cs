#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// A shared ushort value kept in an asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Variables/Other Variables/Ushort")]
    public class UshortVariable : GenericVariable<ushort> { }
}
