/*
 * Replaces the obstacle with a particle effect the first time any collider enters its trigger.
 */
using UnityEngine;

public class ObstacleDestroy : MonoBehaviour
{
    public GameObject particle;

    bool destroed;

    private void OnTriggerEnter(Collider other)
    {
        // Destroy takes effect at the end of the frame, so this flag stops a second trigger in the
        // same frame from spawning another effect.
        if (!destroed)
        {
            Instantiate(particle, transform.position, Quaternion.identity);
            Destroy(gameObject);
            destroed = true;
        }
    }
}
