/*
 * Level-event action that places an informative crosshair mark on player one or on a named enemy
 * or destructible, through the EventManager's InformativeMarkManager. SetData parses the target
 * kind, offset, rotation and show and hide times from XML. DoAction resolves the target transform
 * and hands it, with those values, to GetCrosshairInformativeMark. Only the jugador, enemigo and
 * objeto_destructible kinds produce a mark; the other kinds do nothing here.
 */
using System;

using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.Utils;
using PelvaNix;

using Sirenix.OdinInspector;

using UnityEngine;

using PelvaNix.XMLSerialization.Events;

using static UnityEngine.UI.CanvasScaler;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "LevelEvent/MarcaInformativa")]
    [Serializable]
    public class MarcaInformativa : EventAction
    {
        public bool m_utilizarEnReproducirDuracionAcciones;

        public EventData.PosicionTipoElemento m_posicionTipoElemento;
        public string m_posicionNombreElemento;
        public Vector3 m_posicionDesdeElemento;
        public float m_posicionIDHuesoElemento;
        public Color m_color;
        public float m_rotacion;
        public float m_tiempoParaMostrarse;
        public bool m_esperarDesaparicionElemento;
        public bool m_sigueHuesoCabeza;
        public bool m_omitirPosicionElmentoEjeY;
        public float m_tiempoParaOcultarse;

        public override float DoAction()
        {
            // Without a mark manager the action logs an error and marks nothing, but it still
            // returns its duration below.
            if (EventManager.Instance.m_informativeMarkManager != null)
            {
                Transform markedTransform = null;

                //Si se marca en el jugador
                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.jugador)
                {
                    // Only player one is marked on this path; the second player never is.
                    markedTransform = LevelManager.Instance.m_player1.transform;
                    EventManager.Instance.m_informativeMarkManager.GetCrosshairInformativeMark(m_posicionDesdeElemento, markedTransform,
                        m_tiempoParaMostrarse, m_tiempoParaOcultarse, m_rotacion, m_esperarDesaparicionElemento);
                }

                // Enemies and destructibles share one lookup; an empty element name skips the mark
                // with no warning.
                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.enemigo || m_posicionTipoElemento == EventData.PosicionTipoElemento.objeto_destructible)
                {
                    if (!String.IsNullOrEmpty(m_posicionNombreElemento))
                    {
                        // The instantiated "(Clone)" copy is tried first, so it wins over a scene
                        // object with the bare name.
                        var m_gameObject = GameObject.Find(m_posicionNombreElemento + "(Clone)");
                        if (m_gameObject == null)
                            m_gameObject = GameObject.Find(m_posicionNombreElemento);

                        if (m_gameObject != null)
                        {
                            markedTransform = m_gameObject.transform;
                            // This needs an Enemy component on the object; the mark moves to the
                            // first collider whose name contains "cabeza" and stays on the root
                            // when none does.
                            if (m_sigueHuesoCabeza)
                            {
                                foreach (var col in markedTransform.GetComponent<Enemy>().m_colliders)
                                {
                                    if (col.transform.name.Contains("cabeza"))
                                    {
                                        markedTransform = col.transform;
                                        break;
                                    }
                                }
                            }
                            Debug.Log("Voy a MARCAR al elemento: " + markedTransform.name);

                            EventManager.Instance.m_informativeMarkManager.GetCrosshairInformativeMark(m_posicionDesdeElemento, markedTransform,
                            m_tiempoParaMostrarse, m_tiempoParaOcultarse, m_rotacion, m_esperarDesaparicionElemento);
                        }
                        else
                        {
                            Debug.LogWarning("Error en evento de marca " + this.name + "; No se encuentra elemento " + m_posicionNombreElemento);
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("Error en el evento " + this.name + "; EventManager no tiene un InformativeMarkManager asociado");
            }

            // The duration is show time plus hide time, for example 1.5 + 0.5 = 2 seconds, and it
            // is returned even when no mark was placed.
            if (m_utilizarEnReproducirDuracionAcciones)
            {
                return m_tiempoParaMostrarse + m_tiempoParaOcultarse;
            }

            return 0.0f;
        }

        /// <summary>
        /// Boolean fields need the exact text "true"; m_sigueHuesoCabeza is not read here and keeps
        /// its serialized value.
        /// </summary>
        public void SetData(EventActionRaw data)
        {
            this.m_utilizarEnReproducirDuracionAcciones = data.m_utilizarEnReproducirDuracionAcciones == "true";


            this.m_posicionTipoElemento = GetPositionElement(data.m_posicionTipoElemento);
            this.m_posicionNombreElemento = data.m_posicionNombreElemento;

            this.m_posicionDesdeElemento = PelvaNix.MathUtils.ParseTextVector3(data.m_posicionDesdeElemento);
            this.m_posicionIDHuesoElemento = PelvaNix.MathUtils.ParseTextFloat(data.m_posicionIDHuesoElemento);

            this.m_color = PelvaNix.MathUtils.ParseTextColor(data.m_color);
            this.m_rotacion = PelvaNix.MathUtils.ParseTextFloat(data.m_rotacion);

            this.m_tiempoParaMostrarse = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoParaMostrarse);
            this.m_esperarDesaparicionElemento = data.m_esperarDesaparicionElemento == "true";

            this.m_omitirPosicionElmentoEjeY = data.m_omitirPosicionElmentoEjeY == "true";

            this.m_tiempoParaOcultarse = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoParaOcultarse);
        }

        /// <summary>
        /// Exact-text switch; unknown or null input falls back to enemigo, so a typo in the kind
        /// still searches for an element by name.
        /// </summary>
        private EventData.PosicionTipoElemento GetPositionElement(string data)
        {
            switch (data)
            {
                case "enemigo":
                    {
                        return EventData.PosicionTipoElemento.enemigo;
                    }
                case "enemigo_final":
                    {
                        return EventData.PosicionTipoElemento.enemigo_final;
                    }
                case "jugador":
                    {
                        return EventData.PosicionTipoElemento.jugador;
                    }
                case "objeto_destructible":
                    {
                        return EventData.PosicionTipoElemento.objeto_destructible;
                    }
                case "posicion":
                    {
                        return EventData.PosicionTipoElemento.posicion;
                    }
            }
            return EventData.PosicionTipoElemento.enemigo;
        }
    }
}
