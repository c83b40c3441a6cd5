/*
 * Empty component whose Start and Update methods contain no code.
 */
using UnityEngine;

public class PruebaGuardadoDatosEnPC_ : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
