/*
 * Shared asset holding a Ray, a RaycastHit and a LayerMask, so one asset instance carries them
 * between objects.
 */
using UnityEngine;
using Velberen.Plugins.Utils;

namespace Velberen.ZPIW.Data
{
    [CreateAssetMenu(menuName = "Containers/CurrentShootImpactHit")]
    public class CurrentShootImpactHit : ScriptableObject
    {
        public Ray Ray;
        public RaycastHit Hit;
        public LayerMask LayerMask;
    }
}
