/*
 * Event action whose XML attributes load into typed fields: fichero as text, three flags as bool
 * and two transition times as float; a missing attribute leaves false, 0 or null.
 */
using System.Xml.Serialization;
using PelvaNix.XMLSerialization.Events;

public class AnimacionCamaraRaw : EventActionRaw {
    [XmlAttribute("utilizarEnReproducirDuracionAcciones")] public bool utilizarEnReproducirDuracionAcciones;
    [XmlAttribute("fichero")] public string fichero;
    [XmlAttribute("pararHastaFinalizar")] public bool pararHastaFinalizar;
    [XmlAttribute("tiempoTransicionSalida")] public float tiempoTransicionSalida;
    [XmlAttribute("tiempoTransicionEntrada")] public float tiempoTransicionEntrada;
    [XmlAttribute("continuarAnimacionAlTerminarEvento")] public bool continuarAnimacionAlTerminarEvento;
}
