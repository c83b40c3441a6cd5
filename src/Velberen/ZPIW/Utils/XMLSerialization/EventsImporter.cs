using System.Xml.Serialization;
using UnityEngine;
using PelvaNix.XMLSerialization.Events;

namespace Velberen.ZPIW.Utils.XMLSerialization
{
    /// <summary>
    /// This type has no members yet. Constructing it has no effect.
    /// </summary>
    public class EventsImporter
    {
        public EventsImporter()
        {
            
        }
    }
}
