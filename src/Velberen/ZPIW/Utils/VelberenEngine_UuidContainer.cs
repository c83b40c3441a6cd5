/*
 * Wraps one uuid element, so a reference field is read as nested XML.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class VelberenEngine_UuidContainer
    {
        #region FIELDS

        [XmlElement("uuid")]
        public VelberenEngine_Uuid m_uuid;

        #endregion
    }
}
