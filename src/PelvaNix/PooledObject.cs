using UnityEngine;
using System.Collections;
using Velberen.Plugins.Utils;

namespace PelvaNix
{
	public class PooledObject : MonoBehaviour
	{
        // Es un método que requiere de un objeto a destruir y si 
        // queremos que se destruya en un tiempo concreto. 
        public void Destroy(GameObject objectToDestroy, float time = 0)
        {
            // A time of zero or less deactivates the object immediately and keeps its parent.
            if (time > 0)
            {
                StartCoroutine(DestroyInTime(objectToDestroy, time));
            }
            else
            {
                objectToDestroy.SetActive(false);
            }
        }

        IEnumerator DestroyInTime(GameObject objectToDestroy, float time)
        {
            yield return new WaitForSeconds(time);

            // A delayed destroy of an object that was already deactivated only logs a warning. It
            // does not touch the object a second time.
            if (objectToDestroy.activeSelf)
            {
                // The object is detached from its parent before deactivating, so it does not come
                // back under its old parent.
                objectToDestroy.transform.parent = null;
                objectToDestroy.SetActive(false); 
            }
            else
            {
                Debug.LogWarning("El objeto " + objectToDestroy.name + " ya estaba desactivado");
            }
        }
	}
}
