/*
 * Reads a startEndFrames.xml from each entity folder under a chosen animations folder. It then
 * rewrites the first and last frame of the clips in the model files that XML names, and reimports
 * each model. StartEndFramesData and AnimationCorrection give the XML shape: a Lista root holding
 * Animation elements whose name, startFrame and endFrame attributes are kept as strings and parsed
 * only when applied.
 */
using System.IO;
using UnityEngine;
using UnityEditor;
using System.Xml.Serialization;
using Sirenix.OdinInspector;

namespace Velberen.ZPIW.Utils
{
    [System.Serializable]
    public class CorrectorStartEndFramesXMLSerializer
    {
        /// <summary>
        /// Parent folder of the entity folders; only its direct subfolders are searched, each for
        /// its own startEndFrames.xml.
        /// </summary>
        [InfoBox("1. Meter el XML que contiene la información de corrección en el mismo directorio en el que están las animaciones. Dejarlo con el nombre \"startEndFrames.xml\"" +
            "\n2. Indicar el directorio donde se guardan los subdirectorios que contienen las animaciones de cada entidad" +
            "\n3. Apretar el botón")]
        [FilePath()]
        [Required()]
        public string m_enemiesAnimationsPath = "Assets/_ZombiePanicInWonderland/Animations/Enemies/CommonEnemies";

        [System.Serializable]
        [XmlRoot("Lista")]
        public class StartEndFramesData
        {
            [XmlElement("Animation")]
            public AnimationCorrection[] m_corrections;
        }

        public class AnimationCorrection
        {
            [XmlAttribute("name")]
            public string m_name;
            [XmlAttribute("startFrame")]
            public string m_startFrame;
            [XmlAttribute("endFrame")]
            public string m_endFrame;
        }

        /// <summary>
        /// Each correction names an animation model file of its entity's folder (one clip per file)
        /// and sets the first and last frame of that file's clips.
        /// </summary>
        [Button("Importar correcciones de animaciones")]
        private void ImportCorrections()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(StartEndFramesData));
            // Entity folders without the file are skipped silently, and the one serializer built
            // above is reused for every file.
            foreach (string entityPath in Directory.GetDirectories(m_enemiesAnimationsPath))
            {
                string xmlPath = entityPath + "/startEndFrames.xml";
                if (!File.Exists(xmlPath))
                {
                    continue;
                }

                FileStream stream = new FileStream(xmlPath, FileMode.Open);
                StartEndFramesData data = serializer.Deserialize(stream) as StartEndFramesData;
                stream.Close();

                foreach (AnimationCorrection correction in data.m_corrections)
                {
                    // The extension in the name is replaced by .fbx within the same entity folder,
                    // so name "walk.anim" in folder X targets "X/walk.fbx". A model that is not
                    // found is logged and skipped.
                    string modelPath = entityPath + "/" + Path.GetFileNameWithoutExtension(correction.m_name) + ".fbx";
                    ModelImporter importer = AssetImporter.GetAtPath(modelPath) as ModelImporter;
                    if (importer == null)
                    {
                        Debug.LogWarning("No se encuentra la animacion '" + modelPath + "'");
                        continue;
                    }

                    // A model never split into clips gives its default clip.
                    ModelImporterClipAnimation[] clips = importer.clipAnimations.Length > 0 ? importer.clipAnimations : importer.defaultClipAnimations;
                    foreach (ModelImporterClipAnimation clip in clips)
                    {
                        // Every clip of the model gets the same frame range from this one
                        // correction.
                        clip.firstFrame = PelvaNix.MathUtils.ParseTextFloat(correction.m_startFrame);
                        clip.lastFrame = PelvaNix.MathUtils.ParseTextFloat(correction.m_endFrame);
                    }
                    // The edited clips are written back and the model is reimported, so the new
                    // frame range is stored in its import settings.
                    importer.clipAnimations = clips;
                    importer.SaveAndReimport();
                    Debug.Log("Corregida animacion '" + modelPath + "': " + correction.m_startFrame + " - " + correction.m_endFrame);
                }
            }
        }
    }
}
