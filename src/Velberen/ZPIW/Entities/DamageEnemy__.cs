/*
 * Deals one point of Normal damage, with no push, to any collider tagged Player that enters this
 * trigger.
 */
using UnityEngine;
using DG.Tweening;
using Velberen.Plugins.Utils;
using PelvaNix;

namespace Velberen.ZPIW.Entities
{
    public class DamageEnemy__ : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                other.GetComponent<IDamageable>().TakeDamage(DamageType.Normal, 1, 0);
            }
        }
    }
}
