/*
 * Int GenericReference holding a constant or pointing to an IntVariable asset.
 */
#pragma warning disable 1591

using System;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [Serializable]
    public class IntReference : GenericReference<IntVariable, int> { public IntReference() { } }
}
