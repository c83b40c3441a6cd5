// Stand-in for Rewired.Player (input library): one player's named actions. Values come from the host
// through ReInput.StandIn calls and are applied at the start of each frame; button edges last one frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>A player with named actions, controllers and input event delegates.</summary>
    public class Player
    {
        internal class ActionState
        {
            public float m_value;
            public float m_previous;
            public ControllerType m_source = ControllerType.Joystick;
            public float m_timeActive;
            public float m_timeInactive;
            public bool m_changedThisFrame;
        }

        private class Registration
        {
            public Action<InputActionEventData> m_handler;
            public InputActionEventType m_type;
            public string m_action;
            public bool m_removed;
        }

        private readonly Dictionary<string, ActionState> m_actions = new Dictionary<string, ActionState>();
        private readonly List<Registration> m_registrations = new List<Registration>();

        public int id { get; }
        public string name { get; }
        /// <summary>
        /// The flag is only stored. Input and events still reach a player whose isPlaying is false,
        /// whereas Rewired gives such a player no input.
        /// </summary>
        public bool isPlaying { get; set; } = true;
        public ControllerHelper controllers { get; }

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper();
        }

        public float GetAxis(string actionName)
        {
            return State(actionName).m_value;
        }

        public float GetAxisRawTimeActive(string actionName)
        {
            return State(actionName).m_timeActive;
        }

        public float GetAxisRawTimeInactive(string actionName)
        {
            return State(actionName).m_timeInactive;
        }

        public float GetButtonTimeUnpressed(string actionName)
        {
            ActionState state = State(actionName);
            return state.m_value > 0f ? 0f : state.m_timeInactive;
        }

        public bool GetAnyButtonDown()
        {
            foreach (ActionState state in m_actions.Values)
            {
                if (state.m_value > 0f && state.m_previous <= 0f)
                {
                    return true;
                }
            }
            return false;
        }

        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop,
            InputActionEventType eventType, string actionName)
        {
            m_registrations.Add(new Registration { m_handler = callback, m_type = eventType, m_action = actionName });
        }

        /// <summary>Removes every registration of the callback.</summary>
        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            RemoveWhere(r => r.m_handler == callback);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop,
            InputActionEventType eventType, string actionName)
        {
            RemoveWhere(r => r.m_handler == callback && r.m_type == eventType && r.m_action == actionName);
        }

        private void RemoveWhere(Predicate<Registration> match)
        {
            foreach (Registration registration in m_registrations)
            {
                if (match(registration))
                {
                    registration.m_removed = true;
                }
            }
            m_registrations.RemoveAll(match);
        }

        internal ActionState State(string actionName)
        {
            ActionState state;
            if (!m_actions.TryGetValue(actionName, out state))
            {
                state = new ActionState { m_timeInactive = ReInput.StandInElapsed };
                m_actions.Add(actionName, state);
            }
            return state;
        }

        internal void BeginFrame()
        {
            foreach (ActionState state in m_actions.Values)
            {
                state.m_previous = state.m_value;
                state.m_changedThisFrame = false;
            }
        }

        internal void AdvanceTimers(float deltaTime)
        {
            foreach (ActionState state in m_actions.Values)
            {
                bool active = state.m_value != 0f;
                bool wasActive = state.m_previous != 0f;
                if (active)
                {
                    state.m_timeActive = wasActive ? state.m_timeActive + deltaTime : 0f;
                    state.m_timeInactive = 0f;
                }
                else
                {
                    state.m_timeInactive = wasActive ? 0f : state.m_timeInactive + deltaTime;
                    state.m_timeActive = 0f;
                }
            }
        }

        internal void FireEvents()
        {
            foreach (Registration registration in m_registrations.ToArray())
            {
                if (registration.m_removed)
                {
                    continue;
                }
                ActionState state = State(registration.m_action);
                bool down = state.m_value > 0f;
                bool wasDown = state.m_previous > 0f;
                bool fire;
                switch (registration.m_type)
                {
                    case InputActionEventType.ButtonJustPressed: fire = down && !wasDown; break;
                    case InputActionEventType.ButtonJustReleased: fire = !down && wasDown; break;
                    case InputActionEventType.ButtonPressed: fire = down; break;
                    case InputActionEventType.ButtonUnpressed: fire = !down; break;
                    // Here Axis delegates fire only while the value is non-zero, the same as
                    // AxisActive. Rewired fires Axis delegates every frame, with zero included.
                    case InputActionEventType.Axis:
                    case InputActionEventType.AxisActive: fire = state.m_value != 0f; break;
                    default: fire = true; break;
                }
                if (!fire)
                {
                    continue;
                }
                try
                {
                    registration.m_handler(new InputActionEventData(this, state));
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        /// <summary>The player's controllers and maps.</summary>
        public class ControllerHelper
        {
            private readonly List<Joystick> m_joysticks = new List<Joystick>();

            public MapHelper maps { get; } = new MapHelper();
            public int joystickCount => m_joysticks.Count;
            public IList<Joystick> Joysticks => m_joysticks.AsReadOnly();
            internal Controller LastActive { get; set; }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                Joystick joystick = controller as Joystick;
                if (joystick == null)
                {
                    return;
                }
                if (removeFromOtherPlayers)
                {
                    foreach (Player other in ReInput.players.GetPlayers())
                    {
                        other.controllers.RemoveJoystick(joystick);
                    }
                }
                if (!m_joysticks.Contains(joystick))
                {
                    m_joysticks.Add(joystick);
                }
            }

            public Controller GetLastActiveController()
            {
                return LastActive ?? ReInput.controllers.GetLastActiveController();
            }

            internal void RemoveJoystick(Joystick joystick)
            {
                m_joysticks.Remove(joystick);
            }
        }

        /// <summary>The player's controller maps: one per category, 0 "Default" and 1 "Menu".</summary>
        public class MapHelper
        {
            /// <summary>
            /// Only these two maps exist, shared by all the player's controllers and never loaded
            /// or removed. In Rewired, each controller has its own maps from the input manager.
            /// Disabling a map here does not stop its actions' values or events, which a disabled
            /// map in Rewired would.
            /// </summary>
            private readonly ControllerMap[] m_maps = { new ControllerMap(0, "Default"), new ControllerMap(1, "Menu") };

            public bool ContainsMapInCategory(int categoryId)
            {
                return Array.Exists(m_maps, m => m.categoryId == categoryId);
            }

            public IEnumerable<ControllerMap> GetAllMapsInCategory(string categoryName)
            {
                return Array.FindAll(m_maps, m => m.categoryName == categoryName);
            }

            public void SetMapsEnabled(bool state, int categoryId)
            {
                foreach (ControllerMap map in m_maps)
                {
                    if (map.categoryId == categoryId)
                    {
                        map.enabled = state;
                    }
                }
            }

            public void SetMapsEnabled(bool state, string categoryName)
            {
                foreach (ControllerMap map in m_maps)
                {
                    if (map.categoryName == categoryName)
                    {
                        map.enabled = state;
                    }
                }
            }
        }
    }
}
