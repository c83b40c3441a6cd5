// Stand-in for UnityEngine.EventSystems (engine, UI, plain): the event system keeps the selection;
// ExecuteEvents hands pointer events to a GameObject's handlers, as a host or test drives them.
namespace UnityEngine.EventSystems
{
    /// <summary>The base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>Keeps which GameObject is selected; the first enabled one is current.</summary>
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_current;
        private GameObject m_currentSelected;

        static EventSystem()
        {
            EngineLoop.Resetting += () => s_current = null;
        }

        public static EventSystem current
        {
            get { return s_current; }
            set { s_current = value; }
        }

        public GameObject firstSelectedGameObject { get; set; }

        public GameObject currentSelectedGameObject
        {
            get { return m_currentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            m_currentSelected = selected;
        }

        internal override void StandInEnabled()
        {
            if (s_current == null)
            {
                s_current = this;
            }
            if (m_currentSelected == null)
            {
                m_currentSelected = firstSelectedGameObject;
            }
        }

        internal override void StandInDisabled()
        {
            if (s_current == this)
            {
                s_current = null;
            }
        }
    }

    /// <summary>The data an event carries.</summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>A pointer event's data: the screen position.</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    /// <summary>The mark of every event handler interface.</summary>
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    /// <summary>Calls an event on the active and enabled handlers of a GameObject.</summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);

        /// <summary>Returns whether any handler was called.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
            {
                return false;
            }
            bool handled = false;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled)
                {
                    continue;
                }
                functor(handler, eventData);
                handled = true;
            }
            return handled;
        }
    }
}
