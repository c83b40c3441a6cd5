#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// A shared UnityEngine.Object value kept in an asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Variables/Other Variables/Unity Object")]
    public class UnityObjectVariable : GenericVariable<UnityEngine.Object> { }
}
