/*
 * Spawns a particle effect at each contact point with a layer-9 collider, so a collision with
 * several such contacts gives several effects.
 */
using UnityEngine;

public class ObstacleParticleSpawn : MonoBehaviour
{
    public GameObject particle;

    private void OnCollisionEnter(Collision collision)
    {
        for (int i = 0; i < collision.contacts.Length; i++)
        {
            if (collision.contacts[i].otherCollider.gameObject.layer == 9)
            {
                Instantiate(particle, collision.contacts[i].point, Quaternion.identity);
            }
        }
    }
}
