/*
 * Assigns items to destructible elements from XML files when the inspector button is pressed.
 * Assing lists the .xml files in the folder at m_itemXmlPath, deserializes each one as ItemRawData
 * and passes it to AssignItems. AssignItems matches each listed object to an element in m_elements
 * by GameObject name and sets that element's m_parameters.m_item to the result of
 * FindObject.FindItem. Files are applied in the order the directory returns them, so a later file
 * overwrites an item that an earlier file set for the same element.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Velberen.ZPIW.Utils
{
    using Sirenix.OdinInspector;

    public class DestructibleItemAssigner : MonoBehaviour
    {
        [InfoBox("Se asignarán a los Elementos Destructibles indicados de esta escena los items que pueden llegar a dar según marcan los XML encontrados en la ruta de 'Item Xml Path'.", InfoMessageType.Info)]
        [FilePathAttribute, RequiredAttribute]
        public string m_itemXmlPath;
        [Required]
        public Entities.DestructibleElement[ ] m_elements;

        [Button("Asignar Items a Elementos Destructibles", ButtonSizes.Large)]
        private void Assing()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ItemRawData));
            List<string> listPath = CreateListOfFiles();

            for (int i = 0; i < listPath.Count; i++)
            {
                FileStream filestream = new FileStream(listPath[i], FileMode.Open);
                ItemRawData data = serializer.Deserialize(filestream) as ItemRawData;
                filestream.Close();
                AssignItems(data);
            }
        }

        private List<string> CreateListOfFiles()
        {
            List<string> listPath = new List<string>();
            DirectoryInfo info = new DirectoryInfo(m_itemXmlPath);
            // GetFiles without arguments returns only top-level files, so XML in subfolders is not
            // read, and the path must name a directory.
            FileInfo[] files = info.GetFiles();
            for (int i = 0; i < files.Length; i++)
            {
                Debug.Log("Examino: " + files[i]);
                // The comparison is exact and case-sensitive, so a file ending in .XML is skipped.
                if (files[i].Extension == ".xml")
                {
                    Debug.Log("Como la extension es: " + files[i].Extension + " lo guardo en la lista como " + files[i].FullName);
                    listPath.Add(files[i].FullName);
                }
            }
            return listPath;
        }

        private void AssignItems(ItemRawData data)
        {
            bool found = false;
            Debug.Log("Comienza asignacion; datos con " + data.m_objects.Length + " objetos");
            for (int i = 0; i < data.m_objects.Length; i++)
            {
                for (int j = 0; j < m_elements.Length; j++)
                {
                    if (data.m_objects[i].m_nombre.Equals(m_elements[j].name))
                    {
                        Debug.Log("Encontrado elemento destructible '" + m_elements[j].name + "' al que se le asigna item '" + data.m_objects[i].m_item + "'");
                        m_elements[j].m_parameters.m_item = FindObject.FindItem(data.m_objects[i].m_item);
                        found = true;
                        // The loop stops at the first element with a matching name, so if two
                        // elements share a name, only the first one in m_elements gets the item.
                        break;
                    }
                }

                if (!found)
                {
                    Debug.LogWarning("No se ha encontrado el elemento destructible '" + data.m_objects[i].m_nombre + "'");
                }
                // The flag is reset so that each object's warning depends only on its own search.
                found = false;
            }
        }
    }
}
