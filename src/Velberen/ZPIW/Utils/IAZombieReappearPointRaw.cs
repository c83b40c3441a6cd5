/*
 * One PuntoDeRenacimiento element; posicion and animacion stay unparsed text, null when absent.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class IAZombieReappearPointRaw
    {
        [XmlAttribute("posicion")] public string m_posicion;
        [XmlAttribute("animacion")] public string m_animacion;
    }
}
