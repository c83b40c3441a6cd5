/*
 * Turns one scene layer XML file into a SceneLayer asset. SceneLayerData gives the expected
 * layout: a root element holding a SceneLayer list of Entity elements, each read as a
 * VelberenEngine_Entity.
 */
using System;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Utils
{
    /// <summary>
    /// Inspector tool that turns one scene layer XML into a SceneLayer asset of the given name.
    /// </summary>
    [Serializable]
    public class SceneLayerSerializer
    {
        [Required]
        public string m_name;

        [FilePath]
        [Required]
        public string m_XmlPath;

        [FilePath]
        [Required]
        public string m_outPutPath = "Assets/ScriptableObjects/Data/";

        [Button("Create scene layer from xml", ButtonSizes.Large)]
        public void CreateSceneLayerFromXML()
        {
            // The whole file is deserialized before the asset is created, so a malformed file
            // throws here and no asset is made.
            XmlSerializer t_parser = new XmlSerializer(typeof(SceneLayerData));
            FileStream t_fileStream = new FileStream(m_XmlPath, FileMode.Open);
            SceneLayerData t_data = t_parser.Deserialize(t_fileStream) as SceneLayerData;
            t_fileStream.Close();

            // m_outPutPath and m_name go straight to ScriptableObjectUtility.CreateAsset, and the
            // entities are copied onto the returned asset afterwards.
            Data.SceneLayer t_layer = PelvaNix.ScriptableObjectUtility.CreateAsset<Data.SceneLayer>(m_outPutPath, m_name);
            t_layer.m_entities = t_data.m_entities;
        }
    }

    [XmlRoot("root")]
    public class SceneLayerData
    {
        [XmlArray("SceneLayer")]
        [XmlArrayItem("Entity")]
        public VelberenEngine_Entity[] m_entities;
    }
}
