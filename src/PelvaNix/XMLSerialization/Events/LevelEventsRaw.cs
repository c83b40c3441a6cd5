using System;
using System.Xml.Serialization;
using UnityEngine;

namespace PelvaNix.XMLSerialization.Events
{
    /// <summary>
    /// The root element must be &lt;Eventos&gt;, with each &lt;Evento&gt; child mapped in document
    /// order. If there are no &lt;Evento&gt; children, the array is left null.
    /// </summary>
    [Serializable]
    [XmlRoot("Eventos")]
    public  class LevelEventsRaw
    {
        /// <summary>
        /// Lista de eventos del nivel.
        /// </summary>
        [XmlElement( "Evento" )]
        public EventDataRaw[] m_events;


    }
}
