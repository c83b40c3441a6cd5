using UnityEngine;
using PelvaNix.XMLSerialization.DestructibleElements;
using PelvaNix.XMLSerialization.Events;
using Velberen.ZPIW.Data;
using Velberen.ZPIW.Utils.XMLSerialization;

namespace Velberen.ZPIW.Utils
{
    /// <summary>
    /// Editor tool holder: put it on an object and its inspector shows the buttons of the XML
    /// importers and the tools beside them.
    /// </summary>
    public class XMLImporters : MonoBehaviour
    {
        public DestructibleElementsXMLImporter m_destructibles = new DestructibleElementsXMLImporter();
        public EventsImporter m_events = new EventsImporter();
        public CutScenesXMLSerializer m_cutScenes = new CutScenesXMLSerializer();
        public CutSceneConstructor m_cutSceneConstructor = new CutSceneConstructor();
        public GeneratorsXMLSerializer m_generators = new GeneratorsXMLSerializer();
        public EnemyDataXMLSerializer m_enemies = new EnemyDataXMLSerializer();
        public SceneLayerSerializer m_sceneLayers = new SceneLayerSerializer();
        public XMLReplacing m_xmlReplacing = new XMLReplacing();
        public CorrectorStartEndFramesXMLSerializer m_startEndFramesCorrector = new CorrectorStartEndFramesXMLSerializer();
    }
}
