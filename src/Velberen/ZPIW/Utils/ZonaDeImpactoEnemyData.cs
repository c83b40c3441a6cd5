/*
 * One Zona item from an actor's ZonasDeImpacto list: ten attributes kept as unparsed text, so
 * numeric and flag values such as energia or vital are not validated on load.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class ZonaDeImpactoEnemyData
    {
        [XmlAttribute("malla")] public string m_malla;
        [XmlAttribute("energia")] public string m_energia;
        [XmlAttribute("volumenColision")] public string m_volumenDeColision;
        [XmlAttribute("particulas")] public string m_particulasFichero;
        [XmlAttribute("origenParticulas")] public string m_origenParticulas;
        /// <summary>
        /// Attribute vital fills m_isVital; a missing attribute gives null, not false.
        /// </summary>
        [XmlAttribute("vital")] public string m_isVital;
        [XmlAttribute("reproduceAnimacionImpacto")] public string m_reproduceAnimacionImpacto;
        [XmlAttribute("ficheroAnimacionImpacto")] public string m_ficheroAnimacionImpacto;
        [XmlAttribute("ficheroAnimacionAlReventar")] public string m_ficheroAnimacionReventar;
        [XmlAttribute("puntuacion")] public string m_puntuacion;
    }
}
