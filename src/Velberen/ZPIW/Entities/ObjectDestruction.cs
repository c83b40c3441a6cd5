/*
 * Holds a destroyed object's rotation and sink settings, copied once from
 * DestructibleElementParameters when it is constructed: axis name, rotation limit, speed,
 * acceleration and sink speed. Because these are value copies and an immutable string, later
 * changes to the parameters do not reach an existing instance.
 */
using UnityEngine;
using Velberen.Plugins.Data;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Entities
{
    public class ObjectDestruction
    {
        public bool m_isFinished;
        string m_axisRotation;
        float m_limitRotation;
        float m_speedRotation;
        float m_accelerationRotation;
        float m_sinkSpeed;
        
        
        public ObjectDestruction(DestructibleElementParameters parameters)
        {
            m_axisRotation = parameters.m_ejeDeRotacionDestruccion;
            m_limitRotation = parameters.m_limiteDeRotacionDestruccion;
            m_speedRotation = parameters.m_velocidadRotacionDestruccion;
            m_accelerationRotation = parameters.m_aceleracionRotacionDestruccion;
            m_sinkSpeed = parameters.m_velocidadDeHundimiento;
        }
    }
}
