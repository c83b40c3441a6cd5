// Stand-in for Rewired.ReInput (input library): two players ("Player0", "Player1"), joysticks, the
// mouse and keyboard. The host feeds input with the StandIn calls; queued input is applied on
// EngineLoop.BeforeUpdate, then each player's input event delegates fire.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>Entry point to players and controllers.</summary>
    public static class ReInput
    {
        private struct QueuedInput
        {
            public int m_playerId;
            public string m_action;
            public float m_value;
            public ControllerType m_source;
        }

        private static readonly List<QueuedInput> s_queue = new List<QueuedInput>();

        public static PlayerHelper players { get; private set; }
        public static ControllerHelper controllers { get; private set; }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        internal static float StandInElapsed { get; private set; }

        /// <summary>
        /// Everything exists from the first use of ReInput, with no Rewired Input Manager in the
        /// scene as Rewired requires. Each engine reset replaces the players and controllers and
        /// drops every event subscriber.
        /// </summary>
        static ReInput()
        {
            Clear();
            EngineLoop.BeforeUpdate += ApplyInput;
            EngineLoop.Resetting += Clear;
        }

        /// <summary>Stand-in only: holds the action down from the next frame on (value 1).</summary>
        public static void StandInPress(int playerId, string action, ControllerType source = ControllerType.Joystick)
        {
            StandInSetAxis(playerId, action, 1f, source);
        }

        /// <summary>Stand-in only: lets the action go from the next frame on.</summary>
        public static void StandInRelease(int playerId, string action)
        {
            StandInSetAxis(playerId, action, 0f, ControllerType.Joystick);
        }

        /// <summary>Stand-in only: sets the action's value from the next frame on; above 0 counts as pressed.</summary>
        public static void StandInSetAxis(int playerId, string action, float value, ControllerType source = ControllerType.Joystick)
        {
            s_queue.Add(new QueuedInput { m_playerId = playerId, m_action = action, m_value = value, m_source = source });
        }

        /// <summary>Stand-in only: connects a joystick, gives it to the first player without one and fires ControllerConnectedEvent.</summary>
        public static Joystick StandInConnectJoystick(string name)
        {
            Joystick joystick = controllers.AddJoystick(name);
            foreach (Player player in players.GetPlayers())
            {
                if (player.controllers.joystickCount == 0)
                {
                    player.controllers.AddController(joystick, false);
                    break;
                }
            }
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            return joystick;
        }

        /// <summary>Stand-in only: fires ControllerPreDisconnectEvent, removes the joystick, then fires ControllerDisconnectedEvent.</summary>
        public static void StandInDisconnectJoystick(int joystickId)
        {
            Joystick joystick = controllers.FindJoystick(joystickId);
            if (joystick == null)
            {
                return;
            }
            ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs(joystick);
            ControllerPreDisconnectEvent?.Invoke(args);
            controllers.RemoveJoystick(joystick);
            foreach (Player player in players.GetPlayers())
            {
                player.controllers.RemoveJoystick(joystick);
            }
            ControllerDisconnectedEvent?.Invoke(args);
        }

        private static void Clear()
        {
            s_queue.Clear();
            StandInElapsed = 0f;
            players = new PlayerHelper();
            controllers = new ControllerHelper();
            ControllerConnectedEvent = null;
            ControllerDisconnectedEvent = null;
            ControllerPreDisconnectEvent = null;
        }

        private static void ApplyInput()
        {
            IList<Player> all = players.GetPlayers();
            foreach (Player player in all)
            {
                player.BeginFrame();
            }

            // One change per action per frame; a later change for the same action waits a frame, so a
            // press and a release queued together still give one down frame.
            List<QueuedInput> later = new List<QueuedInput>();
            foreach (QueuedInput input in s_queue)
            {
                Player player = players.GetPlayer(input.m_playerId);
                if (player == null)
                {
                    continue;
                }
                Player.ActionState state = player.State(input.m_action);
                if (state.m_changedThisFrame)
                {
                    later.Add(input);
                    continue;
                }
                state.m_changedThisFrame = true;
                state.m_value = input.m_value;
                if (input.m_value != 0f)
                {
                    state.m_source = input.m_source;
                    controllers.SetLastActive(player, input.m_source);
                }
            }
            s_queue.Clear();
            s_queue.AddRange(later);

            float deltaTime = Time.unscaledDeltaTime;
            StandInElapsed += deltaTime;
            foreach (Player player in all)
            {
                player.AdvanceTimers(deltaTime);
            }
            foreach (Player player in all)
            {
                player.FireEvents();
            }
        }

        /// <summary>The fixed set of players.</summary>
        public class PlayerHelper
        {
            /// <summary>
            /// The players are fixed at two, with no System player. In Rewired, players come from
            /// the input manager setup, and a System player is also kept.
            /// </summary>
            private readonly List<Player> m_players = new List<Player> { new Player(0, "Player0"), new Player(1, "Player1") };

            public int playerCount => m_players.Count;

            public Player GetPlayer(int playerId)
            {
                return playerId >= 0 && playerId < m_players.Count ? m_players[playerId] : null;
            }

            public IList<Player> GetPlayers()
            {
                return m_players.AsReadOnly();
            }
        }

        /// <summary>All controllers: connected joysticks, the mouse and the keyboard.</summary>
        public class ControllerHelper
        {
            private readonly List<Joystick> m_joysticks = new List<Joystick>();
            private readonly Controller m_keyboard = new Controller(0, "Keyboard", ControllerType.Keyboard);
            private readonly Controller m_custom = new Controller(0, "Custom", ControllerType.Custom);
            private Controller m_lastActive;
            private int m_nextJoystickId;
            private Action<Controller> m_lastActiveChanged;

            public Mouse Mouse { get; } = new Mouse();
            public IList<Joystick> Joysticks => m_joysticks.AsReadOnly();

            internal ControllerHelper()
            {
                m_lastActive = m_keyboard;
            }

            /// <summary>The controller that gave the latest input; the keyboard before any.</summary>
            public Controller GetLastActiveController()
            {
                return m_lastActive;
            }

            public void AddLastActiveControllerChangedDelegate(Action<Controller> callback)
            {
                m_lastActiveChanged += callback;
            }

            public void RemoveLastActiveControllerChangedDelegate(Action<Controller> callback)
            {
                m_lastActiveChanged -= callback;
            }

            internal Joystick AddJoystick(string name)
            {
                Joystick joystick = new Joystick(m_nextJoystickId++, name);
                m_joysticks.Add(joystick);
                return joystick;
            }

            internal Joystick FindJoystick(int id)
            {
                return m_joysticks.Find(j => j.id == id);
            }

            internal void RemoveJoystick(Joystick joystick)
            {
                m_joysticks.Remove(joystick);
            }

            internal void SetLastActive(Player player, ControllerType source)
            {
                Controller controller;
                switch (source)
                {
                    case ControllerType.Keyboard: controller = m_keyboard; break;
                    case ControllerType.Mouse: controller = Mouse; break;
                    case ControllerType.Custom: controller = m_custom; break;
                    default:
                        // Queued input names only a controller type, not a device, so joystick
                        // input is credited to the player's first joystick, or else the first
                        // connected one. With no joystick connected, the last active controller
                        // stays as it was.
                        controller = player.controllers.joystickCount > 0 ? player.controllers.Joysticks[0]
                            : m_joysticks.Count > 0 ? m_joysticks[0] : null;
                        break;
                }
                if (controller == null)
                {
                    return;
                }
                player.controllers.LastActive = controller;
                if (controller != m_lastActive)
                {
                    m_lastActive = controller;
                    m_lastActiveChanged?.Invoke(controller);
                }
            }
        }
    }
}
