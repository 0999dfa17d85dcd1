/*
 * On any trigger entry, there is a 49% chance (51 to 99 out of 0 to 99) that the prefab spawns and
 * the dot is removed.
 */
using UnityEngine;

public class ZombieSpawnDot : MonoBehaviour
{
    public GameObject zombiePrefab;

    private void OnTriggerEnter(Collider other)
    {
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            Instantiate(zombiePrefab, transform.position, transform.rotation);

            Destroy(gameObject);
        }
    }
}
