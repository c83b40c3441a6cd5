/*
 * An event whose esCinematico, franjas and destruirProyectiles attributes deserialize as bool, so
 * a value outside true, false, 1 or 0 makes the whole load fail; the wait time stays text.
 */
using Sirenix.OdinInspector;
using PelvaNix.XMLSerialization.Events;

[System.Serializable]
public class VelberenEngine_Event
{
    [System.Xml.Serialization.XmlAttributeAttribute("nombre")]
    public string m_nombre;
    [System.Xml.Serialization.XmlAttributeAttribute("esCinematico")]
    public bool m_esCinematico;
    [System.Xml.Serialization.XmlAttributeAttribute("franjas")]
    public bool m_franjas;
    [System.Xml.Serialization.XmlAttributeAttribute("destruirProyectiles")]
    public bool m_destruirProyectiles;
    [System.Xml.Serialization.XmlAttributeAttribute("tiempoEsperaAntesDeEjecutarse")]
    public string m_tiempoEsperaAntesDeEjecutarse;


    /// <summary>
    /// Each repeated Objeto child becomes one action in document order; the inspector shows them
    /// collapsed, one per page.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("Objeto")]
    [ListDrawerSettings(Expanded = false,NumberOfItemsPerPage = 1, ShowPaging = true ) ]
    public EventActionRaw[] m_eventActionRaws;
}
