/*
 * Declares an empty class with no fields, methods or behavior.
 */
using UnityEngine;

namespace PelvaNix.Utilities
{
    public class CreateAssetBundles
    {
    }
}
