/*
 * Maps the child elements BeingBornFromGround, BeginDie and Die to one SonidosZombieData each; a
 * missing child leaves its field null.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class SonidosZombieRaw
    {
        [XmlElement("BeingBornFromGround")] public SonidosZombieData m_beingBornFromGround;
        [XmlElement("BeginDie")] public SonidosZombieData m_beginDie;
        [XmlElement("Die")] public SonidosZombieData m_die;
    }
}
