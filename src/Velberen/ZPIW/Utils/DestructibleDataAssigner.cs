/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Velberen.ZPIW.Utils
{
    public class DestructibleDataAssigner : MonoBehaviour
    {
    }
}
