/*
 * Defines the XML shape of a cut scene and an inspector tool that loads one such file into a new
 * CutScene asset. The Cinematica root carries music, loop and offset attributes and a list of
 * Objeto elements, each one step whose attributes all stay strings. CreateCutSceneFromXML
 * deserializes the file, creates the asset and hands the raw data to CutScene.SetData for
 * conversion.
 */
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Utils
{
    [System.Serializable]
    [XmlRoot("Cinematica")]
    public class CutSceneRawData
    {
        [XmlAttribute("musica")]
        public string m_musica;
        [XmlAttribute("loop")]
        public string m_loop;
        [XmlAttribute("offset")]
        public string m_offset;
        /// <summary>
        /// Each Objeto element becomes one entry, in document order.
        /// </summary>
        [XmlElement("Objeto")]
        [ListDrawerSettings()]
        public CutSceneTrackRawData[] m_tracksRawData;
    }

    /// <summary>
    /// Inspector tool that turns one cut-scene XML into a CutScene asset of the given name.
    /// </summary>
    [System.Serializable]
    public class CutScenesXMLSerializer
    {
        [Required]
        public string m_name;

        [FilePath]
        [Required]
        public string m_XmlPath;

        /// <summary>
        /// Folder for the new asset, which takes its name from m_name.
        /// </summary>
        [FilePath]
        [Required]
        public string m_outPutPath = "Assets/ScriptableObjects/CutScenes";

        [Button("Create cut-scene from xml", ButtonSizes.Large)]
        public void CreateCutSceneFromXML()
        {
            // The asset is created only after the whole file has been deserialized, so a file that
            // fails to parse leaves no new asset behind.
            XmlSerializer t_parser = new XmlSerializer(typeof(CutSceneRawData));
            FileStream t_fileStream = new FileStream(m_XmlPath, FileMode.Open);
            CutSceneRawData t_data = t_parser.Deserialize(t_fileStream) as CutSceneRawData;
            t_fileStream.Close();

            Data.CutScene t_cutScene = PelvaNix.ScriptableObjectUtility.CreateAsset<Data.CutScene>(m_outPutPath, m_name);
            t_cutScene.SetData(t_data);
        }
    }

    /// <summary>
    /// One flat record serves every step kind: it lists every attribute any step may use, and
    /// attributes that an element lacks stay null.
    /// </summary>
    [System.Serializable]
    public class CutSceneTrackRawData
    {
        [XmlAttribute("tipoAccion")]
        public string m_tipoAccion;
        [XmlAttribute("delta")]
        public string m_delta;
        [XmlAttribute("duracion")]
        public string m_duracion;
        [XmlAttribute("fichero")]
        public string m_fichero;
        [XmlAttribute("nombre")]
        public string m_nombre;
        [XmlAttribute("frecuencia")]
        public string m_frecuencia;
        [XmlAttribute("mostrarAlAcabar")]
        public string m_mostrarAlAcabar;
        [XmlAttribute("loop")]
        public string m_loop;
        [XmlAttribute("tipo")]
        public string m_tipo;
        [XmlAttribute("relativo")]
        public string m_relativo;
        [XmlAttribute("inicio")]
        public string m_inicio;
        [XmlAttribute("final")]
        public string m_final;
        [XmlAttribute("velocidad")]
        public string m_velocidad;
        [XmlAttribute("minimo")]
        public string m_minimo;
        [XmlAttribute("maximo")]
        public string m_maximo;
        [XmlAttribute("velocidadAngular")]
        public string m_velocidadAngular;
        [XmlAttribute("aceleracion")]
        public string m_aceleracion;
        [XmlAttribute("amplitud")]
        public string m_amplitud;
        [XmlAttribute("texto")]
        public string m_texto;
        [XmlAttribute("bloqueante")]
        public string m_bloqueante;        
        [XmlAttribute("profundidad")]
        public string m_profundidad;        
        [XmlAttribute("tiempoInterpolacion")]
        public string m_tiempoInterpolacion;
        [XmlAttribute("semilla")]
        public string m_semilla;
        [XmlAttribute("prioridad")]
        public string m_prioridad;
        [XmlAttribute("offset")]
        public string m_offset;
    }
}
