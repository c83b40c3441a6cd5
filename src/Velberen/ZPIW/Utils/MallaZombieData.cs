/*
 * One Malla item under the actor's Mallas list: nombre, malla and mallaReventada attributes, all
 * kept as text.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class MallaZombieData
    {
        [XmlAttribute("nombre")] public string m_nombre;
        [XmlAttribute("malla")] public string m_malla;
        [XmlAttribute("mallaReventada")] public string m_mallaReventada;
    }
}
