/*
 * Event action that looks up a scene object by name and, if it has a DestructibleElement, sets
 * that element's indestructible flag from m_accion. SetData fills the name, the delay and the
 * action from raw event text.
 */
using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/CambiarEstadoEnemigo")]
    public class CambiarEstadoEnemigo : EventAction
    {
        public string m_nombre;
        public float m_demora;
        public EventData.Accion m_accion;

        public override float DoAction()
        {
            Debug.Log("Busco a " + m_nombre);
            // GameObject.Find sees only active objects; the plain name is tried first, then the
            // "(Clone)" name that Unity gives instantiated copies.
            GameObject enemigo = GameObject.Find(m_nombre);
            if (enemigo == null)
            {
                enemigo = GameObject.Find(m_nombre + "(Clone)");
            }
            if (enemigo != null)
            {
                if (enemigo.GetComponent<DestructibleElement>() != null)
                {
                    // activar makes the element destructible; any other action makes it
                    // indestructible.
                    enemigo.GetComponent<DestructibleElement>().m_parameters.m_indestructible = !(m_accion == EventData.Accion.activar);
                }
            }
            else
            {
                Debug.LogWarning("Error en evento de tipo CambiarEstadoEnemigo '" + base.name + "'; No se encuentra enemigo " + m_nombre);
            }
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            m_nombre = data.m_nombre;
            m_demora = MathUtils.ParseTextFloat(data.m_demora);
            // Any text other than exactly "activar", null included, maps to desactivar.
            if (data.m_accion == "activar")
                m_accion = EventData.Accion.activar;
            else
                m_accion = EventData.Accion.desactivar;
        }
    }
}
