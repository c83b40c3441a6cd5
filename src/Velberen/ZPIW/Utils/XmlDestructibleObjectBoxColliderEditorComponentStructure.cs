/*
 * Describes a destructible object's box as read from XML. The editor component holds one box, and
 * the box holds min and max corners, each with x, y and z.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using PelvaNix.XMLSerialization.SceneLayer;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class VelberenEngine_DestructibleObjectBoxColliderEditorComponent
    {
        #region FIELDS

        [XmlElement("_box")]
        public VelberenEngine_DestructibleObjectBox m_box;

        #endregion
    }

    [Serializable]
    public class VelberenEngine_DestructibleObjectBox
    {
        #region FIELDS

        /// <summary>
        /// Corners are stored as read, and nothing here checks that min does not exceed max.
        /// </summary>
        [XmlElement("min")]
        public VelberenEngine_DestructibleObjectBoxMinMax m_min;
        [XmlElement("max")]
        public VelberenEngine_DestructibleObjectBoxMinMax m_max;
        #endregion
    }

    [Serializable]
    public class VelberenEngine_DestructibleObjectBoxMinMax
    {
        #region FIELDS

        [XmlElement("x")]
        public float m_x;
        [XmlElement("y")]
        public float m_y;
        [XmlElement("z")]
        public float m_z;
        #endregion
    }
}
