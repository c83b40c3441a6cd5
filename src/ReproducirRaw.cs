/*
 * Event action with one tipoDuracion attribute, read as a bool.
 */
using System.Xml.Serialization;
using PelvaNix.XMLSerialization.Events;

// ReSharper disable once CheckNamespace
public class ReproducirRaw : EventActionRaw {
    [XmlAttribute("tipoDuracion")] public bool tipoDuracion;
}
