// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessVolume (post-processing package, plain):
// keeps its blend weight; applies no effect.
using UnityEngine;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>A post-processing volume; only its weight (0..1) is kept.</summary>
    public class PostProcessVolume : MonoBehaviour
    {
        public float weight = 1f;
    }
}
