/*
 * Drops a projectile straight down from where it is launched to below ground level. On the way,
 * anything damageable it touches takes one damage unless its hierarchy root is the owner. On
 * landing, it plays a sound, spawns break particles, sets off an area explosion and destroys
 * itself.
 */
using Velberen.Plugins.Data;
using Velberen.Plugins.Utils;
using UnityEngine;
using PelvaNix;

namespace Velberen.ZPIW.Entities
{
    public class CagadaFaisan : MonoBehaviour
    {
        public float m_speed;
        private bool m_isLaunched;
        
        private Vector3 m_target;
        private GameObject m_projectileOwner;
        
        public AudioData m_sonidoImpactoProyectil;
        
        public GameObject m_particulasProyectil;
        public GameObject m_particulasProyectilDestruido;

        public float m_radioDeExplosion;
        public LayerMask m_layermask;

        private GameObject m_currentParticles;

        public void Launch(GameObject projectileOwner)
        {
            m_projectileOwner = projectileOwner;

            // The target lies directly below, at y = -0.1. MoveTowards stops exactly at its
            // target, so aiming below zero is what lets the y < 0 landing check in Update fire; a
            // target at 0 would never trigger it.
            m_target = transform.position;
            m_target.y = -0.1f;
            
            // Pooled trail particles are placed at the launch point with no parent, so they stay
            // where the drop began.
            if(m_particulasProyectil != null)
            {
                m_currentParticles = ObjectPoolingManager.Instance.GetObject(m_particulasProyectil);

                m_currentParticles.transform.SetParent(null);
                m_currentParticles.transform.localScale = Vector3.one;
                
                m_currentParticles.transform.position = this.transform.position;
                m_currentParticles.transform.rotation = Quaternion.identity;
            }

            m_isLaunched = true;
        }

        public void Update()
        {
            if (!m_isLaunched)
                return;

            transform.position = Vector3.MoveTowards(transform.position, m_target, m_speed * Time.deltaTime);

            if (transform.position.y < 0)
            {
                // Clamped back to ground height so the sound, particles and explosion are centred
                // on the ground.
                transform.position = new Vector3(
                    transform.position.x,
                    0,
                    transform.position.z
                );
                
                AudioManager.Instance.Play(this, m_sonidoImpactoProyectil);

                Instantiate(m_particulasProyectilDestruido, transform.position, Quaternion.identity);
                
                Explosion.MakeExplosion(m_radioDeExplosion, transform.position, (int) m_layermask, DamageType.BombFrontal);

                Destroy(this.gameObject);
            }
        }

        public void OnTriggerEnter(Collider other)
        {
            // Contact damage applies only after Launch has set an owner, and colliders whose
            // hierarchy root is the owner are skipped.
            if (m_projectileOwner != null)
            {
                IDamageable damageable = other.GetComponent<IDamageable>();

                if (damageable != null && other.transform.root.gameObject != m_projectileOwner)
                {
                    damageable.TakeDamage(DamageType.Normal, 1);
                }                
            }
        }
    }
}
