#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// A shared ulong value kept in an asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Variables/Other Variables/Ulong")]
    public class UlongVariable : GenericVariable<ulong> { }
}
