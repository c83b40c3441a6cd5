/*
 * Dialogue-box event action. SetData parses every text, colour, vector and enum setting from raw
 * event data, and DoAction picks the transform the box should follow and hands it, with those
 * settings, to EventManager's dialogue box manager. Only the jugador and enemigo target types show
 * a box; enemigo_final, objeto_destructible and posicion reach neither branch and show nothing.
 * DoAction always reports zero duration.
 */
using System;
using Velberen.Plugins.Utils;
using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using Velberen.ZPIW.Entities;
using Velberen.ZPIW.Managers;
using Velberen.ZPIW.UI;
using Velberen.ZPIW.Utils;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Velberen.ZPIW.Data
{
    [Serializable]
    public class CuadroDialogo : EventAction
    {
        public string m_textoID;
        public bool m_exclamacion;
        public string m_textoFuente;
        public float m_textoEscala;
        public Color m_textoColor;
        public float m_textoAnchoMaximo;
        public Vector2 m_fondoTamanyoBordes;
        public Color m_fondoColor;
        public EventData.PosicionTipoElemento m_posicionTipoElemento;
        public string m_posicionNombreElemento;
        public Vector3 m_posicionDesdeElemento;

        public bool m_esquinaActivada;
        public Vector2 m_tamanyoEsquina;
        public EventData.EsquinaLugar m_esquinaLugar;
        public float m_esquinaOffset;

        public float m_tiempoParaMostrarse;
        public float m_duracion;
        public Sprite m_fondoMaterial;
        public Sprite m_esquinaMaterial;
        public Sprite m_backgroundMaterial;
        public string m_fondoMaterialNombre, m_esquinaMaterialNombre, m_backgroundMaterialNombre;

        public Vector2 m_posicion;

        public override float DoAction()
        {

            // Without a dialogue box manager on EventManager, no box is shown and an error is
            // logged instead.
            if (EventManager.Instance.m_dialogueBoxManager != null)
            {
                Transform t= null;
                // A jugador box always follows player one, never player two.
                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.jugador)
                {
                    t = LevelManager.Instance.m_player1.transform;
                    EventManager.Instance.m_dialogueBoxManager.ShowDialogueBox(t, m_textoID, m_tiempoParaMostrarse,
                        m_duracion, m_textoAnchoMaximo, m_fondoColor,m_textoColor, m_posicionDesdeElemento, m_posicionDesdeElemento, m_textoEscala, m_exclamacion, m_esquinaActivada);
                }

                // An enemigo box needs a non-empty element name; with an empty name this branch is
                // skipped and no warning is logged.
                if (m_posicionTipoElemento == EventData.PosicionTipoElemento.enemigo &&
                    !string.IsNullOrEmpty(m_posicionNombreElemento))
                {
                    // Unlike CambiarEstadoEnemigo, the "(Clone)" name is tried first, so an
                    // instantiated copy wins over an object with the plain name; GameObject.Find
                    // only sees active objects.
                    GameObject go = GameObject.Find(m_posicionNombreElemento + "(Clone)");
                    if (go == null)
                        go = GameObject.Find(m_posicionNombreElemento);
                    if (go != null)
                    {
                        t = go.transform;
                        Debug.Log("Voy a seguir al elemento: " + t.name);
                        EventManager.Instance.m_dialogueBoxManager.ShowDialogueBox(t, m_textoID, m_tiempoParaMostrarse,
                            m_duracion, m_textoAnchoMaximo, m_fondoColor, m_textoColor, m_posicionDesdeElemento, m_posicionDesdeElemento, m_textoEscala, m_exclamacion, m_esquinaActivada);
                    }
                    else
                        Debug.LogWarning("Error en evento de dialogo " + base.name + "; No se encuentra elemento " + m_posicionNombreElemento);
                }
            }
            else
                Debug.LogError("Error en el evento " + base.name + "; " + "EventManager no tiene un DialogueBoxManager asociado");
            return 0;
        }

        public void SetData(EventActionRaw data)
        {
            m_textoID = data.m_textoID;
            m_textoFuente = data.m_textoFuente;
            m_textoEscala = MathUtils.ParseTextFloat(data.m_textoEscala);
            m_textoColor = MathUtils.ParseTextColor(data.m_textoColor);
            m_textoAnchoMaximo = MathUtils.ParseTextFloat(data.m_textoAnchoMaximo);
            m_fondoTamanyoBordes = MathUtils.ParseTextVector2(data.m_fondoTamanyoBordes);
            m_fondoColor = MathUtils.ParseTextColor(data.m_fondoColor);
            m_posicionTipoElemento = GetPositionElement(data.m_posicionTipoElemento);
            m_posicionNombreElemento = data.m_posicionNombreElemento;
            m_posicionDesdeElemento = MathUtils.ParseTextVector3(data.m_posicionDesdeElemento);
            // Flags here turn on only for the exact lowercase text "true".
            m_esquinaActivada = data.m_esquinaActivada == "true";
            m_tamanyoEsquina = MathUtils.ParseTextVector2(data.m_tamanyoEsquina);
            m_esquinaLugar = GetEsquinaLugar(data.m_esquinaLugar);
            m_esquinaOffset = MathUtils.ParseTextFloat(data.m_esquinaOffset);
            // The show delay and the duration are parsed as floats and passed straight to
            // ShowDialogueBox.
            m_tiempoParaMostrarse = MathUtils.ParseTextFloat(data.m_tiempoParaMostrarse);
            m_duracion = MathUtils.ParseTextFloat(data.m_duracion);
            // Only the names are kept here; SetData does not fill the matching Sprite fields.
            m_fondoMaterialNombre = data.m_fondoMaterial;
            m_backgroundMaterialNombre = data.m_backgroundMaterial;
            m_esquinaMaterialNombre = data.m_esquinaMaterial;
            m_posicion = MathUtils.ParseTextVector2(data.m_posicion);
        }

        /// <summary>
        /// Maps raw text to a corner place: "izquierda" gives izquierda, and everything else,
        /// including "abajo", empty text and null, gives abajo.
        /// </summary>
        private EventData.EsquinaLugar GetEsquinaLugar(string data)
        {
            if (data == "izquierda")
            {
                return EventData.EsquinaLugar.izquierda;
            }
            else if (data == "abajo")
            {
                return EventData.EsquinaLugar.abajo;
            }

            return EventData.EsquinaLugar.abajo;
        }

        /// <summary>
        /// Maps raw text to a target type by exact match. Unknown text, different casing or null
        /// falls back to enemigo, so "Jugador" makes DoAction look for an element named by
        /// m_posicionNombreElemento instead of following the player.
        /// </summary>
        private EventData.PosicionTipoElemento GetPositionElement(string data)
        {
            switch (data)
            {
                case "enemigo":
                    return EventData.PosicionTipoElemento.enemigo;
                case "enemigo_final":
                    return EventData.PosicionTipoElemento.enemigo_final;
                case "jugador":
                    return EventData.PosicionTipoElemento.jugador;
                case "objeto_destructible":
                    return EventData.PosicionTipoElemento.objeto_destructible;
                case "posicion":
                    return EventData.PosicionTipoElemento.posicion;
            }

            return EventData.PosicionTipoElemento.enemigo;
        }
    }
}
