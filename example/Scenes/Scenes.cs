// The scenes the game loads, in build order; each file under Scenes/ registers and builds its own.
using UnityEngine;

namespace Example
{
    /// <summary>Scene builders; one file each under Scenes/.</summary>
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            RegisterBoot();
            RegisterMenu();
            RegisterLevel();
            RegisterEnd();
        }

        static partial void RegisterBoot();
        static partial void RegisterMenu();
        static partial void RegisterLevel();
        static partial void RegisterEnd();

        /// <summary>A GameObject made inactive, for its components' fields to be set before Awake.</summary>
        internal static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>A GameObject under the parent, at the parent's origin.</summary>
        internal static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
