/*
 * On trigger exit, removes the Rigidbody and every Collider from objects on layer 23 that still
 * have a Rigidbody, so each such object is stripped only once.
 */
using UnityEngine;

public class TreeActivator : MonoBehaviour {
    private void OnTriggerExit(Collider other) {
        if (other.gameObject.layer == 23 && other.GetComponent<Rigidbody>())
        {

            Destroy(other.GetComponent<Rigidbody>());
            for (int i = 0; i < other.GetComponents<Collider>().Length; i++)
            {
                Destroy(other.GetComponents<Collider>()[i]);
            }

            

        }
    }
}
