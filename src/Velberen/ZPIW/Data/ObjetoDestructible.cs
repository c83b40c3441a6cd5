/*
 * Event action that sets whether a named scene object's DestructibleElement can be destroyed.
 * SetData reads the name and the flag from a raw record.
 */
using UnityEngine;
using Velberen.ZPIW.Entities;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]    
    public class ObjetoDestructible : EventAction
    {
        public string m_nombre;
        public bool m_indestructible;

        public override float DoAction()
        {
            // Only the exact name is searched, with no "(Clone)" variant, and the object must
            // carry a DestructibleElement.
            GameObject element = GameObject.Find(m_nombre);
            if (element != null)
            {
                DestructibleElement currentElement = element.GetComponent<DestructibleElement>();
                currentElement.m_parameters.m_indestructible = m_indestructible;

            }
            else
            {
                Debug.LogWarning("Error en evento de tipo ObjetoDestructible '" + name + "'; No se encuentra objeto " + m_nombre);
            }
            // Returns 0 in every case.
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            m_nombre = data.m_nombre;
            m_indestructible = (data.m_indestructible == "true");
        }


    }
}
