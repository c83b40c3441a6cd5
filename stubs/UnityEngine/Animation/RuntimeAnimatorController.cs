// Stand-in for UnityEngine.RuntimeAnimatorController and AnimatorOverrideController (engine, plain):
// no state graph; the host names the states (each with its clip and behaviours), the first is the default.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An animator controller: named states with a clip and state behaviours each.</summary>
    public class RuntimeAnimatorController : Object
    {
        private readonly List<string> m_states = new List<string>();
        private readonly Dictionary<string, AnimationClip> m_clips = new Dictionary<string, AnimationClip>();
        private readonly List<KeyValuePair<string, StateMachineBehaviour>> m_behaviours = new List<KeyValuePair<string, StateMachineBehaviour>>();

        public virtual AnimationClip[] animationClips
        {
            get { return m_clips.Values.Where(c => c != null).Distinct().ToArray(); }
        }

        /// <summary>Stand-in only: adds a state; the first one added is the default state.</summary>
        public void StandInAddState(string state, AnimationClip clip, params StateMachineBehaviour[] behaviours)
        {
            if (!m_states.Contains(state))
            {
                m_states.Add(state);
            }
            m_clips[state] = clip;
            foreach (StateMachineBehaviour b in behaviours)
            {
                m_behaviours.Add(new KeyValuePair<string, StateMachineBehaviour>(state, b));
            }
        }

        internal virtual string StandInDefaultState
        {
            get { return m_states.Count > 0 ? m_states[0] : null; }
        }

        /// <summary>The clip of a state, or the clip of that name; null if unknown.</summary>
        internal virtual AnimationClip StandInClipFor(string state)
        {
            AnimationClip clip;
            if (state != null && m_clips.TryGetValue(state, out clip))
            {
                return clip;
            }
            return m_clips.Values.FirstOrDefault(c => c != null && c.name == state);
        }

        internal virtual IEnumerable<KeyValuePair<string, StateMachineBehaviour>> StandInBehaviours()
        {
            return m_behaviours;
        }
    }

    /// <summary>A controller that plays another controller's states with some clips replaced, by original clip name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The replacement for the original clip of that name, or the original if none.</summary>
        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                if (m_overrides.TryGetValue(name, out clip))
                {
                    return clip;
                }
                return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == name) : null;
            }
            set { m_overrides[name] = value; }
        }

        public override AnimationClip[] animationClips
        {
            get { return runtimeAnimatorController != null ? runtimeAnimatorController.animationClips.Select(Override).ToArray() : new AnimationClip[0]; }
        }

        internal override string StandInDefaultState
        {
            get { return runtimeAnimatorController != null ? runtimeAnimatorController.StandInDefaultState : null; }
        }

        internal override AnimationClip StandInClipFor(string state)
        {
            return runtimeAnimatorController != null ? Override(runtimeAnimatorController.StandInClipFor(state)) : null;
        }

        internal override IEnumerable<KeyValuePair<string, StateMachineBehaviour>> StandInBehaviours()
        {
            return runtimeAnimatorController != null ? runtimeAnimatorController.StandInBehaviours() : Enumerable.Empty<KeyValuePair<string, StateMachineBehaviour>>();
        }

        private AnimationClip Override(AnimationClip original)
        {
            AnimationClip clip;
            if (original != null && m_overrides.TryGetValue(original.name, out clip) && clip != null)
            {
                return clip;
            }
            return original;
        }
    }
}
