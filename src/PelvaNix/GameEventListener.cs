/*
 * Connects one GameEvent to one GameResponse: the listener registers itself with the event, and
 * OnEventRaised passes the four payload values on to the response.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;


namespace PelvaNix
{
    [System.Serializable]
    public class GameEventListener : MonoBehaviour
    {
        [Tooltip("Event to register with.")]
        public GameEvent Event;
        [Tooltip("Response to invoke when Event is raised.")]
        public GameResponse Response;
        
        /// <summary>
        /// A listener created by AddComponent is enabled before InitializeListener runs, so Event
        /// is still null here and registration happens in InitializeListener instead.
        /// </summary>
        private void OnEnable()
        {
            if(Event != null)
            {
                Event.RegisterListener(this);
            }
            
        }

        private void OnDisable()
        {
            if (Event != null)
            {
                Event.UnregisterListener(this);
            }
        }

        /// <summary>
        /// Every parameter is optional, so the event can omit trailing values and the response
        /// receives their defaults.
        /// </summary>
        public void OnEventRaised([Optional] int intValue, [Optional] float floatValue, [Optional] string stringValue, [Optional] Object objectValue)
        {
            Response.Invoke(intValue, floatValue, stringValue, objectValue);
        }

	    public void InitializeListener(GameEvent gameevent, GameResponse response)
	    {
		    Event = gameevent;
		    Response = response;
            
		    Event.RegisterListener(this);
	    }
    }

    /// <summary>
    /// A non-generic subclass so Unity can serialize a UnityEvent with these four argument types.
    /// </summary>
    [System.Serializable]
    public class GameResponse : UnityEvent<int, float, string, object>
    {
    }

}
