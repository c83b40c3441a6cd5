/*
 * Reads an XML text asset when the component starts and lists, for each element name found
 * directly under any "Evento" element, the attribute names seen on it together with a sample
 * value. The result is written as a text file under Assets/Resources. Start must load doc before
 * WriteString runs, because WriteString reads it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEditor;
using UnityEngine;

public class BloquesGetter : MonoBehaviour
{
    public TextAsset xml;
    private XmlDocument doc;

    void Start()
    {
        doc = new XmlDocument();
        // With no resolver, external references in the XML are not fetched while loading.
        doc.XmlResolver = null;
        doc.LoadXml(xml.text);

        WriteString();
    }

    void WriteString()
    {
        //Write some text to the test.txt file
        string path = "Assets/Resources/test.txt";

        Dictionary<string, string> bloques = new Dictionary<string, string>();
        List<string> atributos = new List<string>();

        // CreateText overwrites any existing file at this path.
        var writer = System.IO.File.CreateText(path);

        var nodes = doc.GetElementsByTagName("Evento");
        
        foreach (XmlNode node in nodes)
        {
            foreach (XmlNode item in node.ChildNodes)
            {
                Debug.Log("Nodo: " + item.Name);

                if(!bloques.ContainsKey(item.Name))
                    bloques.Add(item.Name,string.Empty);

                if (item.Attributes != null)
                {
                    for (int j = 0; j < item.Attributes.Count; j++)
                    {
                        XmlAttribute attribute = item.Attributes[j];
                        string att;
                        bloques.TryGetValue(item.Name, out att);
                        
                        // Only the first value seen for each attribute name is kept. For example,
                        // valor="1" and then valor="2" on the same element name give a single
                        // line, "\tvalor: 1".
                        if(!att.Contains("\t" + attribute.Name + ": "))
                            bloques[item.Name] += "\t" + attribute.Name + ": " + attribute.Value + "\n";
                    }
                }
            }
        }

        foreach (var bloque in bloques)
        {
            writer.WriteLine("\n" + bloque.Key + "\n");
            
            writer.WriteLine(bloque.Value);
        }
        
        
        writer.Close();
    }
}
