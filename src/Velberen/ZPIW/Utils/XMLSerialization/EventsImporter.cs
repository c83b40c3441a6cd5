/*
 * Reads the XML at m_XmlPath into LevelEventsRaw with XmlSerializer. It then requests a
 * LevelEventsContainer asset named m_name in m_outPutPath and passes it the parsed data together
 * with that folder.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using PelvaNix;
using PelvaNix.XMLSerialization.Events;
using Sirenix.OdinInspector;
using Velberen.ZPIW.Data;

namespace Velberen.ZPIW.Utils.XMLSerialization
{
    /// <summary>
    /// Inspector tool that turns one level's events XML into a LevelEventsContainer asset named
    /// after the level.
    /// </summary>
    [Serializable]
    public class EventsImporter
    {
        [Required]
        public string m_name;

        [FilePath]
        [Required]
        public string m_XmlPath;

        [FilePath]
        [Required]
        public string m_outPutPath = "Assets/ScriptableObjects/Data/";

        public EventsImporter()
        {
            
        }

        [Button("Create level events from xml", ButtonSizes.Large)]
        public void CreateEventsFromXML()
        {
            XmlSerializer t_parser = new XmlSerializer(typeof(LevelEventsRaw));
            // FileMode.Open throws if the file is missing, and a malformed document throws from
            // Deserialize; in both cases this happens before any asset is requested.
            FileStream t_fileStream = new FileStream(m_XmlPath, FileMode.Open);
            LevelEventsRaw t_data = t_parser.Deserialize(t_fileStream) as LevelEventsRaw;
            t_fileStream.Close();

            LevelEventsContainer t_events = ScriptableObjectUtility.CreateAsset<LevelEventsContainer>(m_outPutPath, m_name);
            t_events.SetData(t_data, m_outPutPath);
        }
    }
}
