// Stand-in for UnityEngine.StateMachineBehaviour and AnimatorStateInfo (engine): the callbacks an
// Animator stand-in calls when its current state changes and each frame, and the state it reports.
namespace UnityEngine
{
    /// <summary>A script on an animator state; each Animator gets its own copies.</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
        }

        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
        }
    }

    /// <summary>What an Animator reports about the state a layer is in.</summary>
    public struct AnimatorStateInfo
    {
        private readonly string m_name;
        private readonly float m_time;
        private readonly float m_length;

        internal AnimatorStateInfo(string name, float time, float length)
        {
            m_name = name ?? "";
            m_time = time;
            m_length = length;
        }

        public float length
        {
            get { return m_length; }
        }

        /// <summary>Time in the state over its length: 1.5 means one and a half plays.</summary>
        public float normalizedTime
        {
            get { return m_length > 0f ? m_time / m_length : 0f; }
        }

    }
}
