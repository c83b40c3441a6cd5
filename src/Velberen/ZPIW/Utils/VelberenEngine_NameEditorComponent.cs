/*
 * Holds one name string read from the _name element. The importer gives placed copies this name.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class VelberenEngine_NameEditorComponent
    {
        #region FIELDS

        [XmlElement("_name")]
        public string m_name;

        #endregion
    }
}
