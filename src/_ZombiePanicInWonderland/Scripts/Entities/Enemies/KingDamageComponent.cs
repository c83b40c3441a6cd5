/*
 * Deals one Normal hit to any IDamageable whose collider enters this trigger while on layer 9.
 */
using UnityEngine;
using Velberen.ZPIW;

namespace _ZombiePanicInWonderland.Scripts.Entities.Enemies
{
  public class KingDamageComponent : MonoBehaviour
  {
    public void OnTriggerEnter(Collider collider)
    {
      IDamageable damageable = collider.GetComponent<IDamageable>();
      if (damageable != null && collider.gameObject.layer == 9)
        damageable.TakeDamage(DamageType.Normal, 1);
    }
  }
}
