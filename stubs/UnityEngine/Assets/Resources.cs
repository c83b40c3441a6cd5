// Stand-in for UnityEngine.Resources (engine, plain): answers from every live object, scene objects
// active or not and assets alike.
using System.Linq;

namespace UnityEngine
{
    /// <summary>Lookups over the loaded objects and assets.</summary>
    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Object.StandInAllLive().OfType<T>().ToArray();
        }
    }
}
