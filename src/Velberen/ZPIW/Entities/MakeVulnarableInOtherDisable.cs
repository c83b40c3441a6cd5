/*
 * On disable, clears m_indestructible on each listed DestructibleElement's parameters. Nothing
 * here sets the flag again when this object is re-enabled.
 */
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class MakeVulnarableInOtherDisable : MonoBehaviour
    {

        public DestructibleElement[] m_elementsToMakeVulnerableOnDeath;

        private void OnDisable()
        {
            for (var i = 0; i < m_elementsToMakeVulnerableOnDeath.Length; i++)
            {
                m_elementsToMakeVulnerableOnDeath[i].m_parameters.m_indestructible = false;
            }
        }
    }
}
