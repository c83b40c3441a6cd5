/*
 * An editor button strips mesh rendering from children: each MeshRenderer under this object whose
 * GameObject name contains m_string loses both itself and its MeshFilter.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEditor;

public class MeshRendererHider : MonoBehaviour
{

    public string m_string;

    [Button("Hide", ButtonSizes.Small)]
    void HideMeshRenderers()
    {
        // Inactive children are not searched, since GetComponentsInChildren is called without
        // includeInactive.
        MeshRenderer[] meshes = gameObject.GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer meshRenderer in meshes)
        {
            if (meshRenderer.gameObject.name.Contains(m_string))
            {
                DestroyImmediate(meshRenderer.GetComponent<MeshFilter>());
                DestroyImmediate(meshRenderer);
            }
        }
    }

}
