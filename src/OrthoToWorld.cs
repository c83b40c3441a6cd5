/*
 * An editor button replaces this object's position with the screen-space point the main camera
 * computes for it.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEditor;

public class OrthoToWorld : MonoBehaviour {

    [Button("Convert", ButtonSizes.Small)]
    void Convert()
    {
        Vector3 pos = this.transform.position;

        this.transform.position = Camera.main.WorldToScreenPoint(pos);
    }
}
