/*
 * Char GenericReference holding a constant or pointing to a CharVariable asset.
 */
#pragma warning disable 1591

using System;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [Serializable]
    public class CharReference : GenericReference<CharVariable, char> { public CharReference() { } }
}
