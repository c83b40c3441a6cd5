/*
 * Two serializable data holders. QueenActor wraps a GameObject with grab, push and shield flags.
 * GrabberPosition pairs a position with the object occupying it.
 */
using UnityEngine;

namespace Velberen.ZPIW.Entities.Enemies
{
    /// <summary>
    /// Reinas orden
    /// </summary>
    [System.Serializable]
    public class QueenActor
    {
        public GameObject m_actor;
        public bool m_grabbing;
        public bool m_alreadyPushed;
        public bool m_goinToGrab;
        public bool m_canBeUsedAsShield = true;

        /// <summary>
        /// Two actors are equal when they wrap the same m_actor, using UnityEngine.Object equality.
        /// A null on either side, even both null, makes == false and != true.
        /// </summary>
        public static bool operator ==(QueenActor lhs, QueenActor rhs)
        {
            if ((object)lhs == null || (object)rhs == null)
            {
                return false;
            }

            return lhs.m_actor == rhs.m_actor;
        }

        public static bool operator !=(QueenActor lhs, QueenActor rhs)
        {
            if ((object)lhs == null || (object)rhs == null)
            {
                return true;
            }

            return lhs.m_actor != rhs.m_actor;
        }
    }

    /// <summary>
    /// Reinas orden
    /// </summary>
    [System.Serializable]
    public class GrabberPosition
    {
        public Vector3 m_position;
        public GameObject m_occupier;

        public GrabberPosition(Vector3 position, GameObject occupier)
        {
            m_position = position;
            m_occupier = occupier;
        }
    }
}
