using UnityEngine;
#if UNITY_SWITCH
using nn.hidsystem;
#endif
using Rewired;
using Sirenix.OdinInspector;

namespace PelvaNix.InputSystem.Scripts
{
    [System.Serializable]
    public class NintendoSwitchSpecialVibrationFunction : ScriptableObject
    {
        public virtual void Play()
        {
        }
    }
}
