/*
 * Event action that spawns a particle object from the object pool and places it by position type:
 * at a named enemy or destructible object, at player one, or at a fixed position. SetData resolves
 * the prefab through FindObject when the record is read, so m_fichero is already set when DoAction
 * runs. After placing the particle, DoAction applies the yaw, pitch and roll and the looping flag,
 * and returns 0.
 */
using UnityEngine;
using Velberen.ZPIW.Entities;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;
using Velberen.ZPIW.Utils;
using Sirenix.OdinInspector;
using Velberen.ZPIW.Managers;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/Particulas")]
    public class Particulas : EventAction
    {
    public GameObject m_fichero;
    public string m_nombreFichero;


    public Vector3 m_posicionDesdeElemento;
    public EventData.PosicionTipoElemento m_posicionTipoElemento;
    public bool m_posicionSeguirElemento;
    public bool m_precargarRecursos;
        public bool m_particulasCíclicas;

    public float m_yaw;
    public float m_pitch;
    public float m_roll;

    public string m_posicionNombreElemento;
        


        public override float DoAction()
        {
            if (m_fichero != null)
            {

                // The pooled instance is obtained before the target lookup, so it is still taken
                // when the target is missing.
                GameObject particle = ObjectPoolingManager.Instance.GetObject(m_fichero, true);
                
                GameObject positionElement;

                // Enemy types try the "(Clone)" name first, then the plain name.
                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.enemigo || m_posicionTipoElemento == EventData.PosicionTipoElemento.enemigo_final)
                {
                    positionElement = GameObject.Find(m_posicionNombreElemento + "(Clone)");
                    if (positionElement == null)
                        positionElement = GameObject.Find(m_posicionNombreElemento);

                    if (positionElement == null)
                    {
                        Debug.LogWarning("Error en evento de tipo Particulas '" + name + "'; No se encuentran el target " + m_posicionNombreElemento);
                        // With no target found, the offset is used as a world position.
                        particle.transform.position = m_posicionDesdeElemento;
                    }
                    else
                    {
                        particle.transform.position = positionElement.transform.position + m_posicionDesdeElemento;
                        // Following parents the particle to the target so it moves with it.
                        if (m_posicionSeguirElemento)
                            particle.transform.parent = positionElement.transform;
                    }
                }

                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.objeto_destructible)
                {
                    // Destructible objects are searched by exact name only. If none is found, the
                    // particle keeps the position it came out of the pool with.
                    positionElement = GameObject.Find(m_posicionNombreElemento);
                    if (positionElement == null)
                    {
                        Debug.LogWarning("Error en evento de tipo Particulas '" + name + "'; No se encuentran el target " + m_posicionNombreElemento);
                    }
                    else
                    {
                        particle.transform.position = positionElement.transform.position + m_posicionDesdeElemento;
                    }
                }

                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.jugador)
                {
                    // The player type uses player one from LevelManager, not
                    // m_posicionNombreElemento.
                    positionElement = LevelManager.Instance.m_player1;

                    particle.transform.position = positionElement.transform.position + m_posicionDesdeElemento;
                    if (m_posicionSeguirElemento)
                        particle.transform.parent = positionElement.transform;
                }

                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.posicion)
                {
                    Vector3 position = m_posicionDesdeElemento;
                    // Only this type negates X, and it does so at run time on a copy: a stored (3,
                    // 1, 0) places the particle at (-3, 1, 0).
                    position[0] *= -1;
                    particle.transform.position = position;
                }

                // Euler takes x, y, z, so pitch is the X angle, yaw the Y angle and roll the Z
                // angle.
                particle.transform.rotation = Quaternion.Euler(m_pitch, m_yaw, m_roll);

                // SetData does not set m_particulasCíclicas, so the looping value comes from the
                // asset's serialized field. The spawned object must carry a
                // ParticleSystemInstance.
                particle.GetComponent<ParticleSystemInstance>().m_looping = m_particulasCíclicas;

            }
            else
            {
                Debug.LogWarning("Error en evento de tipo Particulas '" + name + "'; No se encuentran particulas " + m_nombreFichero);
            }
            return 0;
        }
        

        public void SetData(EventActionRaw data)
        {
            m_nombreFichero = data.m_fichero;
            m_fichero = FindObject.FindGameObject(m_nombreFichero);
            // Unlike Sonido, the vector text is parsed without an empty check.
            m_posicionDesdeElemento = MathUtils.ParseTextVector3(data.m_posicionDesdeElemento);
            m_posicionTipoElemento = GetPositionElement(data.m_posicionTipoElemento);
            m_posicionNombreElemento = data.m_posicionNombreElemento;
            m_posicionSeguirElemento = (data.m_posicionSeguirElemento == "true");
            m_precargarRecursos = (data.m_precargarRecursos == "true");
            m_yaw = MathUtils.ParseTextFloat(data.m_yaw);
            m_pitch = MathUtils.ParseTextFloat(data.m_pitch);
            m_roll = MathUtils.ParseTextFloat(data.m_roll);
            m_posicionNombreElemento = data.m_posicionNombreElemento;
        }


        /// <summary>
        /// Unknown or null text maps to enemigo.
        /// </summary>
        EventData.PosicionTipoElemento GetPositionElement(string data)
        {
            switch (data)
            {
                case "enemigo": return EventData.PosicionTipoElemento.enemigo;
                case "enemigo_final": return EventData.PosicionTipoElemento.enemigo_final;
                case "jugador": return EventData.PosicionTipoElemento.jugador;
                case "objeto_destructible": return EventData.PosicionTipoElemento.objeto_destructible;
                case "posicion": return EventData.PosicionTipoElemento.posicion;
                default: return EventData.PosicionTipoElemento.enemigo;
            }
        }
        
    }
}
