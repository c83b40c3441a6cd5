// Stand-in for the SteamManager script (sign-in service, plain): the sign-in is always up.
using UnityEngine;

/// <summary>Reports the Steam sign-in as initialised.</summary>
public class SteamManager : MonoBehaviour
{
    public static bool Initialized
    {
        get { return true; }
    }
}
