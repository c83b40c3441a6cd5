using System.Xml.Serialization;
using PelvaNix.XMLSerialization.Events;

/// <summary>
/// The flags are read as xs:boolean (true, false, 1 or 0) and the times as xs:float.
/// </summary>
public class EjecutarAnimacionJugadorRaw : EventActionRaw {
    [XmlAttribute("utilizarEnReproducirDuracionAcciones")] public bool utilizarEnReproducirDuracionAcciones;
    [XmlAttribute("nombre")] public string nombre;
    [XmlAttribute("pararHastaFinalizar")] public bool pararHastaFinalizar;
    [XmlAttribute("tiempoTransicionEntrada")] public float tiempoTransicionEntrada;
    [XmlAttribute("tiempoTransicionSalida")] public float tiempoTransicionSalida;
    [XmlAttribute("ciclica")] public bool ciclica;
    [XmlAttribute("tiempoCiclica")] public float tiempoCiclica;
}
