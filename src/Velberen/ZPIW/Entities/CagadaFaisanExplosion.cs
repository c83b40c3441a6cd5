/*
 * Every time the object is enabled, sets off a normal-damage explosion with a radius of 1 at its
 * position, against the configured layers.
 */
using UnityEngine;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Entities
{
    public class CagadaFaisanExplosion : CustomMonoBehaviour
    {
        public LayerMask m_layer;
        
        protected override void OnEnable()
        {
            Explosion.MakeExplosion(1f, transform.position, m_layer.value, DamageType.Normal);
        }
    }
}
