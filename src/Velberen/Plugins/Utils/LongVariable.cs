/*
 * Shared long asset, listed under Variables/Other Variables/Long when creating assets.
 */
#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [CreateAssetMenu(menuName = "Variables/Other Variables/Long")]
    public class LongVariable : GenericVariable<long> { }
}
