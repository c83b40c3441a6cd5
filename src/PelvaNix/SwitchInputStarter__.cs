/*
 * Component whose Awake method is empty, so it does nothing.
 */
using UnityEngine;
using Velberen.Plugins.Utils;


namespace PelvaNix
{
    public class SwitchInputStarter__ : MonoBehaviour
    {
        void Awake()
        {
        }
    }
}
