namespace PelvaNix.XMLSerialization.Events
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Flags are kept as raw text here, so any value loads. Unlike VelberenEngine_Event, it also
    /// reads desactivadores.
    /// </summary>
    [Serializable]
    public class EventDataRaw
    {
        [XmlAttribute("nombre")] public string m_nombre;
        [XmlAttribute("esCinematico")] public string m_esCinematico;
        [XmlAttribute("franjas")] public string m_franjas;
        [XmlAttribute("destruirProyectiles")] public string m_destruirProyectiles;
        [XmlAttribute("tiempoEsperaAntesDeEjecutarse")] public string m_tiempoDeEsperaAntesDeEjecutarse;
        [XmlAttribute("desactivadores")] public string m_desactivadores;
        /// <summary>
        /// Repeated ActionEvent elements are read directly under the event, with no wrapper
        /// element.
        /// </summary>
        [XmlElement("ActionEvent")] public EventActionRaw[] m_eventActions;
    }
}
