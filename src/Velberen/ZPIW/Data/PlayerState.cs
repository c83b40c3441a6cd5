/*
 * State asset listing BoolVariable assets with the value each should take. ApplyStatePermissions
 * writes them in list order, so a variable listed twice ends with its later value.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Velberen.ZPIW.Entities;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "States/PlayerState")]
    public class PlayerState : ScriptableObject
    {
        [System.Serializable]
        public struct permissions
        {
            public BoolVariable m_variable;
            public bool m_state;
        }     

        public List<permissions> m_statePermissions;

        public void ApplyStatePermissions()
        {
            foreach(permissions perm in m_statePermissions)
            {
                perm.m_variable.Value = perm.m_state;
            }
        }


    }
}
