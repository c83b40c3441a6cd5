using UnityEngine;
using UnityEditor;
using Sirenix.OdinInspector;

/// <summary>
/// Inspector button tool that walks the listed enemies under a parent bone name.
/// </summary>
public class ManoDerechaAdd : MonoBehaviour
{
    public string m_nombreHuesoPadre;
    public GameObject[] m_enemies;

    #region Buttons

    [Button("Añadir mano derecha")]
    void AddManoDerecha()
    {
        // Each iteration creates a new root object named "mano_derecha" in the open scene; an
        // empty array creates none.
        foreach(GameObject obj in m_enemies)
        {
            GameObject manoDerecha = new GameObject("mano_derecha");
        }
    }
    #endregion
}
