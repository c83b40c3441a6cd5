/*
 * Applies area damage at a point by collecting colliders in a sphere or a box, filtered by a layer
 * mask, and passing the damage, push force and attacker id to each one that carries an
 * IDamageable. For the two bomb damage types, enemy collision volumes go through
 * ApplyForcesToEnemy instead, which picks frontal or rear bomb damage from the enemy's facing and,
 * if the hit kills it, turns the enemy and may slide it away with a tween. The class keeps no
 * state, so calls need no order.
 */
using DG.Tweening;
using UnityEngine;

namespace Velberen.ZPIW.Entities
{
    /// <summary>
    /// Class made to execute a explosion damaga at a given position
    /// </summary>
    public static class Explosion
    {
        /// <summary>
        /// Method used to notify to the elements within the explosion radious for damage
        /// </summary>
        /// <param name="radius"> radius of the explosion </param>
        /// <param name="position"> position of the explosion </param>
        /// <param name="layermask"> layermask of damageables </param>
        public static void MakeExplosion(float radius, Vector3 position, LayerMask layermask, DamageType type, int damage = 1, float pushForce = 0f, int attackerId =0)
        {
            Collider[] colliders = Physics.OverlapSphere(position, radius, layermask);

            foreach (Collider collider in colliders)
            {
                IDamageable damageable = collider.GetComponent<IDamageable>();

                if (damageable != null)
                {
                    // Only bomb damage gets the directional enemy handling; any other type reaches
                    // TakeDamage unchanged.
                    if(type == DamageType.BombFrontal || type == DamageType.BombRear)
                    {
                        if(damageable is EnemyCollisionVolume)
                        {
                            ApplyForcesToEnemy(collider.GetComponent<EnemyCollisionVolume>(), position, pushForce, damage, attackerId);
                            // Skipping the generic TakeDamage below keeps the enemy from being
                            // damaged twice for one explosion.
                            continue;
                        }
                    }

                    damageable.TakeDamage(type, damage, pushForce, attackerId);
                }
            }
        }

        public static void MakeBoxExplosion(float radius, Vector3 position, Quaternion orientation, LayerMask layermask, DamageType type, int damage, float pushForce = 0f, int attackerId = 0)
        {
            // Radius is used as the half extent, so radius 3 gives a 6 by 6 by 6 box turned by the
            // orientation.
            Collider[] colliders = Physics.OverlapBox(position, new Vector3(radius, radius, radius), orientation, layermask);

            foreach (Collider collider in colliders)
            {
                IDamageable damageable = collider.GetComponent<IDamageable>();

                if (damageable != null)
                {
                    if (type == DamageType.BombFrontal || type == DamageType.BombRear)
                    {
                        if (damageable is EnemyCollisionVolume)
                        {
                            ApplyForcesToEnemy(collider.GetComponent<EnemyCollisionVolume>(), position, pushForce, damage, attackerId);
                            continue;
                        }
                    }

                    damageable.TakeDamage(type, damage, pushForce, attackerId);
                }
            }
        }

        private static void ApplyForcesToEnemy(EnemyCollisionVolume enemy, Vector3 position, float pushForce, int damage, int attackerId)
        {
            // An enemy that has begun dying is skipped entirely and takes no further damage.
            if(enemy.m_enemy.m_haveBeginDie)
            {
                return;
            }

            Vector3 enemyPos = enemy.transform.position;
            Vector3 bombPos = position;

            Vector3 dirBombEnemy = bombPos - enemyPos;
            dirBombEnemy.Normalize();

            Vector3 forwardEnemy = enemy.transform.forward;

            // A dot of zero or more means the bomb lies within 90 degrees of the enemy's forward,
            // counting exactly side-on as frontal.
            float dot = Vector3.Dot(forwardEnemy, dirBombEnemy);

            Vector3 lookAtTarget = new Vector3();

            if (dot >= 0)
            {
                enemy.TakeDamage(DamageType.BombFrontal, damage, pushForce, attackerId);

                lookAtTarget = bombPos;
            }
            else
            {
                enemy.TakeDamage(DamageType.BombRear, damage, pushForce, attackerId);

                // Mirroring the bomb through the enemy makes LookAt turn it away, e.g. enemy at
                // (0,0,0) and bomb at (2,0,0) give target (-2,0,0).
                lookAtTarget = (enemyPos + (enemyPos - bombPos));
            }

            // Checked after TakeDamage so that this hit itself can be the killing one.
            if(enemy.m_enemy.m_isDead)
            {
                enemy.m_enemy.m_mirarEnDireccion = false;
                enemy.m_enemy.m_mirarAlJugador = false;

                if(!enemy.m_enemy.m_data.m_noReorientarEnExplosiones)
                {
                    // Matching the enemy's own height keeps the LookAt turn horizontal.
                    lookAtTarget.y = enemy.m_enemy.m_transform.position.y;
                    enemy.m_enemy.transform.LookAt(lookAtTarget);
                }


                if (enemy.m_enemy.m_data.m_flyAtDeath)
                {
                    dirBombEnemy.y = 0; 

                    // The direction points toward the bomb and the factor is negative, so the
                    // enemy moves away; push 500 and resistance 200 give 3 units.
                    Vector3 posIniFly = enemy.transform.position + (dirBombEnemy * (-System.Math.Abs(pushForce - enemy.m_enemy.m_data.m_impactResistance) / 100.0f));
                    posIniFly.y = Managers.DestructibleElementManager.Instance.m_alturaSueloEnemigos;


                    // Slides the enemy to that point linearly over 0.3 seconds on the late update.
                    enemy.transform.DOMove(posIniFly, 0.3f).SetEase(Ease.Linear).SetUpdate(UpdateType.Late);
                }
            }
        }
    }
}
