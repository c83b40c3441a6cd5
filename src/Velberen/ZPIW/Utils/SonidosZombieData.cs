/*
 * Single fichero attribute, reused by SonidosZombieRaw elements and SonidosDeImpacto items.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class SonidosZombieData
    {
        [XmlAttribute("fichero")] public string m_fichero;
    }
}
