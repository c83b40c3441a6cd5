/*
 * Declares a ScriptableObject asset type with empty Start and Update methods.
 */
using UnityEngine;
using Velberen.Plugins.Data;

namespace MyNamespace
{
    public class SoundTransition : ScriptableObject
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
