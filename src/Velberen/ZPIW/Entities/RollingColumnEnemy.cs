/*
 * While m_isRolling is set, deals one point of Normal damage to any entering collider that has
 * both an IDamageable and a PlayerHealthManager component.
 */
using Velberen.Plugins.Utils;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    public class RollingColumnEnemy : MonoBehaviour
    {

        public PrincipeEnfadado m_principeEnfadado;
        [HideInInspector]
        public bool m_isRolling;
        void OnTriggerEnter(Collider other)
        {
            if (m_isRolling)
            {
                IDamageable damageable = other.GetComponent<IDamageable>();
                if (damageable != null && other.GetComponent<PlayerHealthManager>() != null)
                {
                    damageable.TakeDamage(DamageType.Normal, 1, 0);
                }
            }
        }
    }
}
