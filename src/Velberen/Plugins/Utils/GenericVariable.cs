/*
 * ScriptableObject asset holding one serialized value of type T, shared by references.
 */
using System;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [Serializable]
    public abstract class GenericVariable<T> : ScriptableObject
    {
        [SerializeField] public T Value;
    }
}
