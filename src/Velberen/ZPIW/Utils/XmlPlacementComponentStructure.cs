/*
 * Holds an entity's placement as read from XML and converts it to Unity values. Position, Rotation
 * and Scale have no attributes, so their elements are named x, y, z and w after their fields.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class VelberenEngine_PlacementComponent
    {
        #region FIELDS

        [XmlElement("_position")]
        public Position m_position;
        [XmlElement("_rotation")]
        public Rotation m_rotation;
        [XmlElement("_scale")]
        public Scale m_scale;

        #endregion

        #region METHODS

        public Vector3 GetPosition()
        {
            return new Vector3(m_position.x, m_position.y, m_position.z);
        }

        /// <summary>
        /// Forces x negative and swaps y and z. For example, a scale of (2, 3, 4) or (-2, 3, 4)
        /// becomes (-2, 4, 3).
        /// </summary>
        public Vector3 GetScale()
        {
            return new Vector3(Mathf.Abs(m_scale.x) * -1, m_scale.z, m_scale.y);
        }

        /// <summary>
        /// Multiplying on the right applies the -90 degree x rotation first, in the object's own
        /// frame, and then the XML rotation. GetOriginalRotation skips that step.
        /// </summary>
        public Quaternion GetRotation()
        {
            return new Quaternion(m_rotation.x, m_rotation.y, m_rotation.z, m_rotation.w) * Quaternion.Euler(-90.0f, 0.0f, 0.0f);
        }

        public Quaternion GetOriginalRotation()
        {
            return new Quaternion(m_rotation.x, m_rotation.y, m_rotation.z, m_rotation.w);
        }

        #endregion
    }

    [Serializable]
    public class Position
    {
        public float x;
        public float y;
        public float z;
    }

    [Serializable]
    public class Rotation
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }


    [Serializable]
    public class Scale
    {
        public float x;
        public float y;
        public float z;
    }
}
