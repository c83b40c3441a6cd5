/*
 * Generador keeps its attributes (nombre, minuto, segundo, posicion and the rest) as unparsed text
 * and nests one GeneraEn element, which carries its own minuto and segundo plus enemigo and item.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class Generador
    {
        [XmlAttribute("nombre")] public string m_nombre;
        [XmlAttribute("minuto")] public string m_minuto;
        [XmlAttribute("segundo")] public string m_segundo;
        /// <summary>
        /// A Generador without a GeneraEn child leaves this null; a single GeneraEn object is held,
        /// not a list.
        /// </summary>
        [XmlElement("GeneraEn")] public GeneraEn m_generaEn;
        [XmlAttribute("posicion")] public string m_posicion;
        [XmlAttribute("activador")] public string m_activador;
        [XmlAttribute("desactivador")] public string m_desactivador;
        [XmlAttribute("color")] public string m_color;
        [XmlAttribute("tiempoParaVolverAEmpezar")] public string m_tiempoParaVolverAEmpezar;
        [XmlAttribute("temblorDeCamara")] public string m_temblorDeCamara;
        [XmlAttribute("eventoAlActivar")] public string m_eventoAlActivar;
    }

    [Serializable]
    public class GeneraEn
    {
        [XmlAttribute("minuto")] public string m_minuto;
        [XmlAttribute("segundo")] public string m_segundo;
        [XmlAttribute("enemigo")] public string m_enemigo;
        [XmlAttribute("item")] public string m_item;
    }
}
