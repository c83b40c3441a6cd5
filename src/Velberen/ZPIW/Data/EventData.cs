/*
 * Runtime form of one level event. The constructor copies flags and timing from the parsed XML and
 * turns each raw action into an EventAction instance by reflection. Actions keep the raw order,
 * and a slot stays null when the type name matches no class, so code walking m_eventActions must
 * allow null entries.
 */
using System;

using Velberen.ZPIW.Entities;

using PelvaNix.XMLSerialization;


namespace Velberen.ZPIW.Data
{
    [System.Serializable]
    public class EventData
    {
        public enum Accion
        {
            activar,
            desactivar
        }

        public enum EsquinaLugar
        {
            izquierda,
            abajo
        }

        public enum PosicionTipoElemento
        {
            enemigo,
            enemigo_final,
            objeto_destructible,
            posicion,
            jugador
        }

        /// <summary>
        /// ShowProp and HideProp receive these names through ToString, so renaming a member changes
        /// the string the enemy receives.
        /// </summary>
        public enum PropAMostrar
        {
            perfume,
            seta,
            taza
        }

        public enum TipoDuracion
        {
            acciones,
            tiempo,
            sinEnemigos
        }

        public string m_nombre;
        public bool m_ignorarArcade;
        public bool m_esCinematico;
        public bool m_franjas;
        public bool m_destruirProyectiles;
        public float m_tiempoEsperaAntesDeEjecutarse;
        public string m_desactivadores;
        public EventAction[] m_eventActions;

        private int n;

        public EventData(PelvaNix.XMLSerialization.Events.EventDataRaw data, string m_actionsPath)
        {
            this.m_nombre = data.m_nombre;

            // Each flag is true only for the exact text "true".
            this.m_esCinematico = data.m_esCinematico == "true";
            this.m_franjas = data.m_franjas == "true";
            this.m_destruirProyectiles = data.m_destruirProyectiles == "true";

            this.m_tiempoEsperaAntesDeEjecutarse = PelvaNix.MathUtils.ParseTextFloat(data.m_tiempoDeEsperaAntesDeEjecutarse);

            this.m_desactivadores = data.m_desactivadores;

            // One slot per raw action, so data.m_eventActions must not be null.
            this.m_eventActions = new EventAction[data.m_eventActions.Length];
            for (int i = 0; i < m_eventActions.Length; i++)
            {
                m_eventActions[i] = CreateEventAction(data.m_eventActions[i], m_actionsPath, m_nombre);
            }
        }

        /// <summary>
        /// Creates the EventAction class of this namespace that the raw type names (e.g.
        /// "Terremoto"), named after the event, and fills it with its SetData; an unknown type gives
        /// null. The actions live in memory; m_path is where the editor kept them as assets.
        /// </summary>
        private EventAction CreateEventAction(PelvaNix.XMLSerialization.Events.EventActionRaw data,
            string m_path, string eventName)
        {
            // Type.GetType with a namespace-qualified name but no assembly name searches only the
            // calling assembly and mscorlib, so "MatarEnemigo" resolves to
            // Velberen.ZPIW.Data.MatarEnemigo only if that class lives in this assembly.
            Type type = Type.GetType(typeof(EventAction).Namespace + "." + data.m_type);
            if (type == null || !type.IsSubclassOf(typeof(EventAction)))
            {
                UnityEngine.Debug.LogWarning("Evento '" + eventName + "': tipo de accion desconocido '" + data.m_type + "'");
                return null;
            }

            EventAction action = (EventAction)UnityEngine.ScriptableObject.CreateInstance(type);
            // For example, event "Intro" with type "MatarEnemigo" gives an action named
            // "Intro_MatarEnemigo", which its warnings quote.
            action.name = eventName + "_" + data.m_type;
            // ActivarJefe reads nothing, so it has no SetData.
            type.GetMethod("SetData", new[] { typeof(PelvaNix.XMLSerialization.Events.EventActionRaw) })?.Invoke(action, new object[] { data });
            return action;
        }
    }
}
