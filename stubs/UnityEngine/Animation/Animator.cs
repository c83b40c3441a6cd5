// Stand-in for UnityEngine.Animator (engine, plain): keeps its parameters; Play, CrossFadeInFixedTime and
// triggers set a layer's current state (a trigger at the next animator update, then it is
// consumed); state time runs on the simulated clock; state behaviours get enter/update/exit calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Animation state holder with parameters and named states, no state graph.</summary>
    public class Animator : Behaviour
    {
        private const float DefaultLength = 1f;

        private static readonly StandInTickList<Animator> s_active = new StandInTickList<Animator>(a => a.Advance(Time.deltaTime));

        /// <summary>Current state of one layer.</summary>
        private class LayerState
        {
            public string Name;
            public float Time;
        }

        private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private Dictionary<string, int> m_ints = new Dictionary<string, int>();
        private Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        private List<string> m_triggers = new List<string>();
        private Dictionary<int, LayerState> m_layers = new Dictionary<int, LayerState>();
        private List<KeyValuePair<string, StateMachineBehaviour>> m_behaviours = new List<KeyValuePair<string, StateMachineBehaviour>>();
        private RuntimeAnimatorController m_controller;

        public float speed { get; set; } = 1f;
        /// <summary>
        /// This value is only stored: no root motion moves the transform here, unlike Unity.
        /// </summary>
        public bool applyRootMotion { get; set; }
        public bool layersAffectMassCenter { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set
            {
                m_controller = value;
                m_behaviours = new List<KeyValuePair<string, StateMachineBehaviour>>();
                if (value != null)
                {
                    foreach (KeyValuePair<string, StateMachineBehaviour> pair in value.StandInBehaviours())
                    {
                        m_behaviours.Add(new KeyValuePair<string, StateMachineBehaviour>(pair.Key, Instantiate(pair.Value)));
                    }
                }
                m_layers.Clear();
            }
        }

        // ---- Parameters ----

        public void SetBool(string name, bool value)
        {
            m_bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_bools.TryGetValue(name, out value) ? value : m_triggers.Contains(name);
        }

        public void SetFloat(string name, float value)
        {
            m_floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            // A name that was never set gives 0 with no message, whereas Unity logs a warning for
            // a parameter the controller does not have.
            return m_floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            m_ints[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return m_ints.TryGetValue(name, out value) ? value : 0;
        }

        /// <summary>Kept until the next animator update, which consumes the triggers set and makes the state named by the last one current on layer 0.</summary>
        public void SetTrigger(string name)
        {
            if (!m_triggers.Contains(name))
            {
                m_triggers.Add(name);
            }
        }

        public void ResetTrigger(string name)
        {
            m_triggers.Remove(name);
        }

        // ---- States ----

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            // Layer -1 means layer 0 here, whereas Unity searches every layer for the state. The
            // default normalizedTime of 0 restarts the state, whereas Unity's default of negative
            // infinity leaves a state that is already playing at its current time.
            SetState(layer < 0 ? 0 : layer, stateName, normalizedTime * LengthOf(stateName));
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            // The state switches at once and fixedTransitionDuration is ignored, whereas Unity
            // blends over that many seconds.
            SetState(layer < 0 ? 0 : layer, stateName, fixedTimeOffset);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state = Layer(layerIndex, false);
            return state != null ? Info(state) : Info(new LayerState { Name = layerIndex == 0 ? DefaultState : null });
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return m_behaviours.Select(p => p.Value).OfType<T>().FirstOrDefault();
        }

        /// <summary>Back to the default state on every layer; parameters are kept.</summary>
        public void Rebind()
        {
            m_layers.Clear();
            m_triggers.Clear();
        }

        private string DefaultState
        {
            get { return m_controller != null ? m_controller.StandInDefaultState : null; }
        }

        private float LengthOf(string stateName)
        {
            AnimationClip clip = m_controller != null && stateName != null ? m_controller.StandInClipFor(stateName) : null;
            return clip != null ? clip.length : DefaultLength;
        }

        private AnimatorStateInfo Info(LayerState state)
        {
            return new AnimatorStateInfo(state.Name, state.Time, LengthOf(state.Name));
        }

        private LayerState Layer(int layer, bool create)
        {
            LayerState state;
            if (!m_layers.TryGetValue(layer, out state) && create)
            {
                // Only layer 0 starts in the controller's default state. Other layers have no
                // state until Play or a cross-fade, unlike Unity, where each layer enters its own
                // default state.
                state = new LayerState { Name = layer == 0 ? DefaultState : null };
                m_layers[layer] = state;
                CallBehaviours(state, layer, (b, i) => b.OnStateEnter(this, i, layer));
            }
            return state;
        }

        private void SetState(int layer, string stateName, float time)
        {
            LayerState state = Layer(layer, true);
            CallBehaviours(state, layer, (b, i) => b.OnStateExit(this, i, layer));
            state.Name = stateName;
            state.Time = time;
            CallBehaviours(state, layer, (b, i) => b.OnStateEnter(this, i, layer));
        }

        private void CallBehaviours(LayerState state, int layer, System.Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            if (state.Name == null)
            {
                return;
            }
            foreach (KeyValuePair<string, StateMachineBehaviour> pair in m_behaviours.ToArray())
            {
                if (pair.Key == state.Name)
                {
                    call(pair.Value, Info(state));
                }
            }
        }

        private void Advance(float deltaTime)
        {
            if (this == null)
            {
                s_active.Remove(this);
                return;
            }
            Layer(0, true);
            if (m_triggers.Count > 0)
            {
                string trigger = m_triggers[m_triggers.Count - 1];
                m_triggers.Clear();
                SetState(0, trigger, 0f);
            }
            foreach (KeyValuePair<int, LayerState> pair in m_layers.ToArray())
            {
                pair.Value.Time += deltaTime * speed;
                int layer = pair.Key;
                CallBehaviours(pair.Value, layer, (b, i) => b.OnStateUpdate(this, i, layer));
            }
        }

        internal override void StandInEnabled()
        {
            base.StandInEnabled();
            s_active.Add(this);
        }

        internal override void StandInDisabled()
        {
            base.StandInDisabled();
            s_active.Remove(this);
            if (!keepAnimatorControllerStateOnDisable && !gameObject.activeInHierarchy)
            {
                m_floats.Clear();
                m_ints.Clear();
                m_bools.Clear();
                Rebind();
            }
        }

        internal override void StandInDestroyed()
        {
            base.StandInDestroyed();
            s_active.Remove(this);
        }

        internal override void StandInCloned()
        {
            base.StandInCloned();
            m_floats = new Dictionary<string, float>(m_floats);
            m_ints = new Dictionary<string, int>(m_ints);
            m_bools = new Dictionary<string, bool>(m_bools);
            m_triggers = new List<string>(m_triggers);
            m_layers = new Dictionary<int, LayerState>();
            runtimeAnimatorController = m_controller;
        }
    }
}
