/*
 * A test component that caches its own Text in Start and offers an editor button that loads the
 * "Cut_1a" scene by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEditor;
using PelvaNix.Multilanguage;
using Sirenix.OdinInspector;
using Velberen.Plugins.Data;
using UnityEngine.SceneManagement;

public class PruebaMultilenguaje : MonoBehaviour
{
    public MultilanguageStringsContainer m_contenedor;
    public float m_delay;
    public AudioData m_sonido;
    Text m_texto;

    // Use this for initialization
    void Start()
    {
        // m_texto stays null if this object has no Text component.
        m_texto = GetComponent<Text>();
    }

    [Button("Avanzar a cinematica", ButtonSizes.Small)]
    void AvanzarACinematica()
    {
        SceneManager.LoadScene("Cut_1a");
    }
}
