// Stand-in for Rewired's input events (input library): the event kinds a script can listen for and
// the data handed to its handler.
namespace Rewired
{
    /// <summary>When an input event delegate fires.</summary>
    public enum InputActionEventType
    {
        /// <summary>Every frame the action's value is not zero (as its only callers, the gallery's, read it).</summary>
        Axis,
        /// <summary>Every frame the action's value is not zero.</summary>
        AxisActive,
        /// <summary>The frame the button goes down.</summary>
        ButtonJustPressed,
        /// <summary>The frame the button goes up.</summary>
        ButtonJustReleased,
        /// <summary>Every frame the button is down.</summary>
        ButtonPressed,
        /// <summary>Every frame the button is up.</summary>
        ButtonUnpressed
    }

    /// <summary>Which loop delegates run in; only Update is used.</summary>
    public enum UpdateLoopType
    {
        Update
    }

    /// <summary>The action's state handed to an input event delegate.</summary>
    public struct InputActionEventData
    {
        private readonly Player m_player;
        private readonly Player.ActionState m_state;

        internal InputActionEventData(Player player, Player.ActionState state)
        {
            m_player = player;
            m_state = state;
        }

        public int playerId
        {
            get { return m_player != null ? m_player.id : 0; }
        }

        public float GetAxis()
        {
            return m_state != null ? m_state.m_value : 0f;
        }

        public float GetAxisDelta()
        {
            return m_state != null ? m_state.m_value - m_state.m_previous : 0f;
        }

        /// <summary>True when the action's current (non-zero) value came from that kind of controller.</summary>
        public bool IsCurrentInputSource(ControllerType controllerType)
        {
            return m_state != null && m_state.m_value != 0f && m_state.m_source == controllerType;
        }
    }
}
