/*
 * Holds a ZombiIA element: top-level settings as raw text, plus up to ten behaviour child
 * elements, each deserialized by its element name into its own IAZombieBehaviourData. An absent
 * behaviour element leaves its field null, so a null field marks a behaviour the file did not
 * define.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class ZombiIAData
    {
        [XmlAttribute("velocidad")] public string m_velocidad;
        /// <summary>
        /// Attribute tiempoInicialDeInmunidad, with De, maps to a field name without it; only the
        /// attribute string has to match the XML.
        /// </summary>
        [XmlAttribute("tiempoInicialDeInmunidad")] public string m_tiempoInicialInmunidad;
        [XmlAttribute("tiempoDeEsperaInicial")] public string m_tiempoDeEsperaInicial;
        [XmlAttribute("particulasCuandoAparecenDeTierra")]
        public string m_particulasCuandoAparecenDeTierra;
        [XmlAttribute("duracionDeAparicionTransparente")]
        public string m_duracionDeAparicionTransparente;
        [XmlAttribute("aplicarEscalaDeTiempoAleatoriaEnAnimacionDeNacer")]
        public string m_aplicarEscalaDeTiempoAleatoriaEnAnimacionDeNacer;
        [XmlAttribute("detenerseAlRecibirDanyo")] public string m_detenerseAlRecibirDanyo;
        [XmlAttribute("numeroDeEsquivas")] public string m_numeroDeEsquivas;
        [XmlAttribute("velocidadAlCorrer")] public string m_velocidadAlCorrer;
        [XmlAttribute("mirarAlJugadorAlNacer")] public string m_mirarAlJugadorAlNacer;
        [XmlElement("Parado")] public IAZombieBehaviourData m_paradoBehaviourData;
        [XmlElement("Avanzar")] public IAZombieBehaviourData m_avanzarBehaviourData;
        [XmlElement("Agarrar")] public IAZombieBehaviourData m_agarrarBehaviourData;
        [XmlElement("Cruzar")] public IAZombieBehaviourData m_cruzarBehaviourData;
        [XmlElement("Arremeter")] public IAZombieBehaviourData m_arremeterBehaviourData;
        [XmlElement("ArremeterSiempre")] public IAZombieBehaviourData m_arremeterSiempreBehaviourData;
        [XmlElement("Cuervo")] public IAZombieBehaviourData m_cuervoBehaviourData;
        /// <summary>
        /// Element Zigzagear fills m_zigzaguearBehaviourData; the spellings differ, and only the
        /// element name matters for loading.
        /// </summary>
        [XmlElement("Zigzagear")] public IAZombieBehaviourData m_zigzaguearBehaviourData;
        [XmlElement("CuerpoACuerpo")] public IAZombieBehaviourData m_cuerpoACuerpoBehaviourData;
        [XmlElement("Asustado")] public IAZombieBehaviourData m_asustadoBehaviourData;
    }
}
