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
        // Each iteration creates an object named "mano_derecha" under the enemy's bone named
        // m_nombreHuesoPadre (a root object if it has none); an empty array creates none.
        foreach(GameObject obj in m_enemies)
        {
            GameObject manoDerecha = new GameObject("mano_derecha");
            manoDerecha.transform.SetParent(System.Array.Find(obj.GetComponentsInChildren<Transform>(true), hueso => hueso.name == m_nombreHuesoPadre), false);
        }
    }
    #endregion
}
