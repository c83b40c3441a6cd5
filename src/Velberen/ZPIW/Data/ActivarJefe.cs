/*
 * Event action that switches on the level boss object held by EventManager, if one is set, and
 * reports zero duration.
 */
using UnityEngine;
using System;
using Velberen.ZPIW.Utils;

namespace Velberen.ZPIW.Data
{
    [Serializable]
[CreateAssetMenu(menuName = "LevelEvent/ActivarJefe")]
public class ActivarJefe : EventAction
{
    
        public override float DoAction()
        {
            if (EventManager.Instance.m_levelBoss != null)
            {
                EventManager.Instance.m_levelBoss.SetActive(true);
            }
            return 0;
    }
}
}
