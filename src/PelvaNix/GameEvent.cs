using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace PelvaNix
{
    /// <summary>
    /// Clase que permite definir un evento.  
    /// Con la capacidad de invocar un evento y de guardar a cada
    /// GameEventListener que escuche este evento
    /// </summary>
    [CreateAssetMenu]
    public class GameEvent : ScriptableObject
    {
        /// <summary>
        /// Una lista de todos los listeners.
        /// </summary>
        private readonly List<GameEventListener> eventListeners =
            new List<GameEventListener>();
        /// <summary>
        /// Disparar el evento. Principalmente cuando un listener no necesita 
        /// un parámetro, el valor por default de este parametro es 0
        /// y de esta forma se satisface la firma de GameEvent_parameter.
        /// </summary>
        public void Raise([Optional]int intValue, [Optional]float floatValue, [Optional]string stringValue, [Optional]UnityEngine.Object objectValue)
        {
            // Iterates backwards so a listener can unregister itself during OnEventRaised without
            // skipping the next one.
            for (int i = eventListeners.Count - 1; i >= 0; i--)
            {
                eventListeners[i].OnEventRaised(intValue, floatValue, stringValue, objectValue);
            }
        }
        /// <summary>
        /// Registra un GameEventListener con esta instancia de un GameEvent, 
        /// onservado como un ScriptableObject.
        /// </summary>
        /// <param name="listener">La instancia de GameEventListener que
        ///  será añadido a la lista de Listeners de este GameEvent</param>
        public void RegisterListener(GameEventListener listener)
        {
            // Duplicates are ignored, so a listener registered twice is still raised only once per
            // Raise.
            if (!eventListeners.Contains(listener))
                eventListeners.Add(listener);
        }
        /// <summary>
        /// Des-registra una instancia de GameEventListener con una instancia de GameEvent, observado como
        /// un ScriptableObject.
        /// </summary>
        /// <param name="listener">La instancia de GameEventListener que
        ///  será quitado de la lista de Listeners de este GameEvent</param>
        public void UnregisterListener(GameEventListener listener)
        {
            if (eventListeners.Contains(listener))
                eventListeners.Remove(listener);
        }
    }
}
