/*
 * On each Updating call, copies the followed transform's X and Z onto this object and keeps its
 * own Y; does nothing while no target is assigned.
 */
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class PlayerShadow : CustomMonoBehaviour
    {
        public Transform m_transformToFollow;

        public override void Updating()
        {
            if (m_transformToFollow != null)
            {
                transform.position = new Vector3(m_transformToFollow.position.x, transform.position.y,
                    m_transformToFollow.position.z);
            }
        }
    }
}
