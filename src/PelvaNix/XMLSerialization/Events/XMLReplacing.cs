/*
 * Editor tool whose Odin buttons rewrite level XML as text or adjust enemy data. Replace turns
 * each tag listed in m_replacesData into an ActionEvent tag carrying a type attribute.
 * ModificarUUID moves each entity's <uuid> inside its <Entity> element for every file in a folder.
 * Replace treats m_filePath and m_outputPathWithName as single files, while ModificarUUID treats
 * both as folders.
 */
using System.IO;
using UnityEngine;
using Velberen.ZPIW.Entities;
using Sirenix.OdinInspector;
using System;
using System.Text.RegularExpressions;

namespace PelvaNix.XMLSerialization.Events
{
    [Serializable]
    public class XMLReplacing
    {
        [FilePath]
        public string m_outputPathWithName;
        public string[] m_replacesData;

        [InfoBox("El parámetro 'Enemies' es solo para 'ReceiveImpact'")]
        public Enemy[] m_enemies;

        [InfoBox("Modifica los XML para adaptar datos de 'ReceiveImpact' o modificar las 'UUID' de las 'Entities' en las layers de escenarios")]
        [FilePath]
        public string m_filePath = "../../../DevUser/ZPIW/XML_BUENOS_DX/XMLNIVELES_DX/";

        [Button("Reemplazar", ButtonSizes.Gigantic)]
        void Replace()
        {
            StreamReader reader = new StreamReader(m_filePath);
            string outputData = reader.ReadToEnd();
            reader.Close();

            for (int i = 0; i < m_replacesData.Length; i++)
            {
                // The lookahead needs a space, / or > after the name, so listing PlaySound leaves
                // <PlaySoundX alone, and <PlaySound a="1"/> becomes <ActionEvent type =
                // "PlaySound" a="1"/>.
                outputData = Regex.Replace(outputData, "<" + Regex.Escape(m_replacesData[i]) + "(?=[\\s/>])", m => "<ActionEvent type = \"" + m_replacesData[i] + "\"");
                outputData = Regex.Replace(outputData, "</" + Regex.Escape(m_replacesData[i]) + "(?=\\s*>)", "</ActionEvent");
            }

            File.WriteAllText(m_outputPathWithName, outputData);
        }

        [Button("Set ReceiveImpact", ButtonSizes.Medium)]
        void SetRecieveImpactVariable()
        {
            foreach (Enemy enemy in m_enemies)
            {
                // Only ever sets the flag to true; enemies without a file keep whatever value they
                // had.
                if (!string.IsNullOrEmpty(enemy.m_data.m_animations.m_receiveShot.m_fichero))
                {
                    enemy.m_data.m_hasRecieveImpactAnimation = true;
                }
            }
        }

        [Button("Modificar UUIDs", ButtonSizes.Gigantic)]
        void ModificarUUID()
        {
            Debug.Log("Modifica UUIDs");
            DirectoryInfo dir = new DirectoryInfo(m_filePath);
            FileInfo[] info = dir.GetFiles();

            foreach (FileInfo f in info)
            {
                StreamReader reader = new StreamReader(m_filePath + "/" + f.Name);
                string outputData = reader.ReadToEnd();
                reader.Close();

                // These are exact-text edits that match only \n breaks and one tab. For example,
                // </entitiesCount>\n\t<uuid>A</uuid>\n\t<Entity> becomes
                // </entitiesCount>\n\t<Entity>\n\t<uuid>A\t</uuid> after the first two edits.
                outputData = outputData.Replace("</entitiesCount>\n\t<uuid>", "</entitiesCount>\n\t<Entity>\n\t<uuid>");
                outputData = outputData.Replace("</uuid>\n\t<Entity>", "\t</uuid>");
                outputData = outputData.Replace("</NameEditorComponent>\n\t</Entity>\n\t<uuid>", "</NameEditorComponent>\n\t</Entity>\n\t<Entity>\n\t<uuid>");

                File.WriteAllText(m_outputPathWithName + "/" + f.Name, outputData);
            }
        }
    }

    [Serializable]
    public class ReplaceData
    {
        public string m_textToReplace;
        public string m_newText;
    }
}
