/*
 * An Odin inspector button reads the file at m_XmlPath as GeneradoresData, then creates an
 * EnemyGenerator asset under m_outPutPath named m_name and passes it the parsed data. The three
 * fields are the method's only inputs.
 */
namespace Velberen.ZPIW.Utils
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using PelvaNix;
    using Sirenix.OdinInspector;
    using Velberen.ZPIW.Data;

    /// <summary>
    /// Inspector tool that turns one level's enemy generators XML into an EnemyGenerator asset
    /// named after the level.
    /// </summary>
    [Serializable]
    public class GeneratorsXMLSerializer
    {
        [Required]
        public string m_name;

        [FilePath]
        [Required]
        public string m_XmlPath;

        [FilePath]
        [Required]
        public string m_outPutPath = "Assets/ScriptableObjects/Data/";

        [Button("Create enemy generators from xml", ButtonSizes.Large)]
        public void CreateGeneratorsFromXML()
        {
            XmlSerializer t_parser = new XmlSerializer(typeof(GeneradoresData));
            FileStream t_fileStream = new FileStream(m_XmlPath, FileMode.Open);
            GeneradoresData t_data = t_parser.Deserialize(t_fileStream) as GeneradoresData;
            // The stream is closed before the asset is created, so the XML file is released even
            // if creating the asset fails.
            t_fileStream.Close();

            EnemyGenerator t_generator = ScriptableObjectUtility.CreateAsset<EnemyGenerator>(m_outPutPath, m_name);
            t_generator.SetData(t_data);
        }
    }
}
