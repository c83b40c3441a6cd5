using System.Xml.Serialization;
using PelvaNix.XMLSerialization.Events;

/// <summary>
/// Every field except nombre is read as xs:boolean, so only true, false, 1 or 0 are accepted.
/// </summary>
public class EjecutarAnimacionJugadorRaw : EventActionRaw {
    [XmlAttribute("utilizarEnReproducirDuracionAcciones")] public bool utilizarEnReproducirDuracionAcciones;
    [XmlAttribute("nombre")] public string nombre;
    [XmlAttribute("pararHastaFinalizar")] public bool pararHastaFinalizar;
    [XmlAttribute("tiempoTransicionEntrada")] public bool tiempoTransicionEntrada;
    [XmlAttribute("tiempoTransicionSalida")] public bool tiempoTransicionSalida;
    [XmlAttribute("ciclica")] public bool ciclica;
    [XmlAttribute("tiempoCiclica")] public bool tiempoCiclica;
}
