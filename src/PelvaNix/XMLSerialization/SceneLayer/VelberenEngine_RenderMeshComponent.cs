/*
 * Holds the render mesh data of one XML component: a mesh file path from _meshFile and a list of
 * material file paths from the item children of _materialFiles.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace PelvaNix.XMLSerialization.SceneLayer
{
    [Serializable]
    public class VelberenEngine_RenderMeshComponent
    {
        #region FIELDS

        [XmlElement("_meshFile")]
        public string m_meshFile;
        [XmlArray("_materialFiles")]
        [XmlArrayItem("item")]
        public string[] m_materialFiles;

        #endregion
    }

}
