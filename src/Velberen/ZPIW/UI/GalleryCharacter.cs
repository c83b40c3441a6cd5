/*
 * Serializable gallery entry pairing a name with suit transforms; CurrentSuit returns the suit at
 * m_currentSuitIndex, which must stay inside m_suits.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Velberen.ZPIW.UI
{
    [System.Serializable]
    public class GalleryCharacter
    {
        #region Fields

        public string m_name;

        public List<Transform> m_suits;

        #endregion
        
        public Transform CurrentSuit
        {
            get { return this.m_suits[this.m_currentSuitIndex]; }
        }
        

        [HideInInspector]
        public int m_currentSuitIndex;
    }
}
