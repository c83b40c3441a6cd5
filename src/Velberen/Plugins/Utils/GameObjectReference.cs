/*
 * GameObject GenericReference holding a constant or pointing to a GameObjectVariable asset.
 */
#pragma warning disable 1591

using System;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [Serializable]
    public class GameObjectReference : GenericReference<GameObjectVariable, GameObject> { public GameObjectReference() { } }
}
