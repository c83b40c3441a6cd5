/*
 * Represents one entity of a scene layer as a set of optional components, each filled from the XML
 * child element named in its attribute. A component that is absent from the XML stays null, which
 * is why SceneEnvironmentImporter checks m_renderMesh before using it.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using PelvaNix.XMLSerialization.SceneLayer;

namespace Velberen.ZPIW.Utils
{
    [Serializable]
    public class VelberenEngine_Entity
    {
        #region FIELDS

        [XmlElement("RenderMeshComponent")]
        public VelberenEngine_RenderMeshComponent m_renderMesh;
        [XmlElement("RenderParticleSystemComponent")]
        public VelberenEngine_RenderParticleSystemComponent m_renderParticle;
        /// <summary>
        /// Once an entity has a render mesh, SceneEnvironmentImporter uses this and m_nameEditor
        /// without a null check.
        /// </summary>
        [XmlElement("PlacementComponent")]
        public VelberenEngine_PlacementComponent m_placementComponent;
        [XmlElement("NameEditorComponent")]
        public VelberenEngine_NameEditorComponent m_nameEditor;
        [XmlElement("ZPIWDestructibleObjectEditorComponent")]
        public VelberenEngine_DestructibleElementComponent m_destructibleElementData;
        [XmlElement("AABBoxComponent")]
        public VelberenEngine_DestructibleObjectBoxColliderEditorComponent m_destructibleObjectBox;
        [XmlElement("uuid")]
        public VelberenEngine_Uuid m_uuid;

        #endregion
    }
}
