using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Velberen.ZPIW.Utils
{
    /// <summary>
    /// Empty class with no members.
    /// </summary>
    [Serializable]
    public class SceneLayerSerializer
    {
    }

    /// <summary>
    /// Root of a scene layer XML:
    /// &lt;root&gt;&lt;SceneLayer&gt;&lt;Entity&gt;...&lt;/Entity&gt;&lt;/SceneLayer&gt;&lt;/root&gt;.
    /// </summary>
    [XmlRoot("root")]
    public class SceneLayerData
    {
        [XmlArray("SceneLayer")]
        [XmlArrayItem("Entity")]
        public VelberenEngine_Entity[] m_entities;
    }
}
