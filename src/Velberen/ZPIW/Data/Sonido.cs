/*
 * Event action that plays an AudioData through AudioManager. With m_noModifarTipoSonido set, it
 * plays the sound with this asset as source and no position. Otherwise it places the sound at a
 * named scene element, either attached to it or at its current position plus the offset, or at the
 * offset itself for the posicion type. SetData resolves the sound by name through FindObject, and
 * SetAudioClip can replace it from a container.
 */
using UnityEngine;
using Velberen.ZPIW.Entities;
using PelvaNix.XMLSerialization.Events;
using PelvaNix;
using Velberen.ZPIW.Utils;
using Velberen.Plugins.Utils;
using Velberen.Plugins.Data;
using System.Linq;

namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "LevelEvent/Sonido")]
    public class Sonido : EventAction
    {
    public bool m_utilizarEnReproducirDuracionAcciones;
    public AudioData m_sonido;
    public string m_nombreSonido;
    public bool m_noModifarTipoSonido;
    public bool m_bucle;
    public Vector3 m_posicionDesdeElemento;
    public EventData.PosicionTipoElemento m_posicionTipoElemento;
    public string m_posicionNombreElemento;
    public bool m_posicionSeguirElemento;
    public bool m_precargarRecursos;


        public override float DoAction()
        {
            if (m_sonido != null)
            {

                if (m_noModifarTipoSonido)
                {
                    // This call passes false and an empty Vector3, where the positioned calls
                    // below pass true and a location.
                    AudioManager.Instance.Play(this, m_sonido, false, null, new Vector3());

                }

                else
                {
                    
                    Debug.Log("Evento: Sonido, " + name);
                    GameObject positionElement;
                    
                    // Every non-posicion type, player included, is looked up by name, trying the
                    // plain name before the "(Clone)" one.
                    if (m_posicionTipoElemento != EventData.PosicionTipoElemento.posicion)
                    {
                        positionElement = GameObject.Find(m_posicionNombreElemento);
                        if (positionElement == null)
                            positionElement = GameObject.Find(m_posicionNombreElemento + "(Clone)");
                        if (positionElement != null)
                        {
                            if (m_posicionSeguirElemento)
                            {
                                // Following passes the element's transform with the offset as is.
                                // Otherwise the offset is added to the element's position at play
                                // time.
                                AudioManager.Instance.Play(positionElement, m_sonido,true,positionElement.transform, m_posicionDesdeElemento);
                            }
                            else
                            {
                                AudioManager.Instance.Play(positionElement, m_sonido, true, null, positionElement.transform.position + m_posicionDesdeElemento);
                            }
                        }
                        else
                        {
                            Debug.LogWarning("Error en evento de tipo Sonido '" + name + "'; No se encuentra elemento " + m_posicionNombreElemento);
                        }
                    }
                    else
                    {
                        AudioManager.Instance.Play(this,m_sonido,true,null,m_posicionDesdeElemento);
                    }
                    
                }

            }
            else
            {
                Debug.LogWarning("Error en evento de tipo Sonido '" + name + "'; No se encuentra AudioData " + m_nombreSonido);
            }

            // The clip length in seconds is returned even when the positioned element was not
            // found.
            if (m_utilizarEnReproducirDuracionAcciones && m_sonido != null)
                return m_sonido.m_clip.length;
            else
                return 0;
        }


        public void SetData(EventActionRaw data)
        {
            m_utilizarEnReproducirDuracionAcciones = (data.m_utilizarEnReproducirDuracionAcciones == "true");
            m_nombreSonido = data.m_fichero;
            m_sonido = FindObject.FindAudioData(m_nombreSonido);
            // Only the exact lowercase "true" counts as true for the flags.
            m_bucle = data.m_bucle == "true"; ;
            // An empty vector text keeps the previous offset. No X negation is applied here,
            // unlike MoverEnemigo.
            if (!string.IsNullOrEmpty(data.m_posicionDesdeElemento))
                m_posicionDesdeElemento = MathUtils.ParseTextVector3(data.m_posicionDesdeElemento);
            m_posicionTipoElemento = GetPositionElement(data.m_posicionTipoElemento);
            m_posicionNombreElemento = data.m_posicionNombreElemento;
            m_posicionSeguirElemento = (data.m_posicionSeguirElemento == "true");
            m_precargarRecursos = (data.m_precargarRecursos == "true");
        }

        /// <summary>
        /// Unknown or null text maps to posicion here, not enemigo as in the other event actions.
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
                default: return EventData.PosicionTipoElemento.posicion;
            }
        }

        public override void SetAudioClip(AudioClipsContainer container)
        {
            // The key is the second '/'-separated segment of the text before the first '.', or the
            // only segment: "sfx/boom.wav" looks up "boom".
            if (!string.IsNullOrEmpty(m_nombreSonido))
                m_sonido = container.Find(m_nombreSonido.Split('.')[0].Split('/').Take(2).Last());
            else
                Debug.LogWarning("Evento Sonido '" + name + "' no tiene nombre de fichero");
        }


    }
}
