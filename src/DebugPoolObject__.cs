/*
 * Physics object that, when it enters a trigger tagged Finish, zeroes its rigidbody velocity and
 * deactivates itself, so the pool treats it as free again.
 */
using UnityEngine;
using PelvaNix;



[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class DebugPoolObject__ : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Finish"))
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            gameObject.SetActive(false);
        }
    }
}
