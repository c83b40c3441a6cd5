/*
 * Reads the <ItemsObjetosDestructibles> root; its repeated <Objeto> children, with no wrapper
 * element, fill m_objects.
 */
using System.Xml.Serialization;
using System;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    [XmlRoot("ItemsObjetosDestructibles")]
    public class ItemRawData
    {
        [XmlElement("Objeto")]
        public ObjectRawData[] m_objects;

    }
}
