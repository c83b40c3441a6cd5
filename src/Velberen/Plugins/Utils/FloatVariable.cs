/*
 * Shared float asset, created from the Variables/Float asset menu.
 */
#pragma warning disable 1591

using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [CreateAssetMenu(menuName = "Variables/Float")]
    public class FloatVariable : GenericVariable<float> { }
}
