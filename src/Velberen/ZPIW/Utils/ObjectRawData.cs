/*
 * One <Objeto> entry: its nombre and item attributes as raw strings, null when absent.
 */
using System.Xml.Serialization;
using System;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class ObjectRawData
    {
        [XmlAttribute("nombre")]
        public string m_nombre;

        [XmlAttribute("item")]
        public string m_item;
    }
}
