/*
 * A MonoBehaviour with no fields or methods of its own.
 */
using UnityEditor;
using UnityEngine;

public class PrintDependencies : MonoBehaviour
{
}
