// Stand-in for Rewired's controllers (input library, plain): controller kinds, joysticks, the mouse,
// controller maps (enabled flags only) and the connect/disconnect event arguments.
using UnityEngine;

namespace Rewired
{
    /// <summary>Kinds of controller.</summary>
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }

    /// <summary>A device that feeds a player's actions.</summary>
    public class Controller
    {
        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }

        internal Controller(int id, string name, ControllerType type)
        {
            this.id = id;
            this.name = name;
            this.type = type;
        }
    }

    /// <summary>A game pad; the host connects and disconnects them through ReInput.StandIn calls.</summary>
    public class Joystick : Controller
    {
        internal Joystick(int id, string name) : base(id, name, ControllerType.Joystick)
        {
        }
    }

    /// <summary>The mouse; its screen position is set by the host.</summary>
    public class Mouse : Controller
    {
        public Vector2 screenPosition { get; internal set; }

        internal Mouse() : base(0, "Mouse", ControllerType.Mouse)
        {
        }
    }

    /// <summary>A player's map of one category (0 "Default", 1 "Menu"); keeps its enabled flag.</summary>
    public class ControllerMap
    {
        public int categoryId { get; }
        public string categoryName { get; }
        public bool enabled { get; set; } = true;

        internal ControllerMap(int categoryId, string categoryName)
        {
            this.categoryId = categoryId;
            this.categoryName = categoryName;
        }
    }

    /// <summary>What is passed to the controller connected / disconnected events.</summary>
    public class ControllerStatusChangedEventArgs
    {
        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }

        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            name = controller.name;
            controllerId = controller.id;
            controllerType = controller.type;
        }
    }
}
