/*
 * Vector3 GenericReference holding a constant or pointing to a Vector3Variable asset.
 */
#pragma warning disable 1591

using System;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [Serializable]
    public class Vector3Reference : GenericReference<Vector3Variable, Vector3> { public Vector3Reference() { } }
}
