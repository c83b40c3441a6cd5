#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// A shared Vector3 value kept in an asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Variables/Vector3")]
    public class Vector3Variable : GenericVariable<Vector3> { }
}
