/*
 * Explodes an obstacle once, either when a layer-9 collider enters it or on a direct call to
 * Damage. It shakes the camera, spawns the effect, damages every zombie within overlapRadius,
 * pushes rigidbodies on layers 9 and 12, and destroys the obstacle.
 */
using UnityEngine;

public class ObstaclesExplosion : MonoBehaviour
{
    public float overlapRadius;
    public int force;
    public int explosionRadius;

    public GameObject particle;

    Collider[] tempColiders;

    public float shakeIntensity;

    public float shakeTimer;

    bool triggered;

    void OnTriggerEnter(Collider other)
    {
        if (!triggered && other.gameObject.layer == 9)
        {
            Damage();
        }

    }


    public void Damage()
    {
        CameraShake.cameraShake.Shake(shakeIntensity, shakeTimer);

        triggered = true;

        Instantiate(particle, transform.position, Quaternion.Euler(-90, 0, 0));

        // No layer mask is passed, so all layers are checked. overlapRadius picks which objects
        // are affected, while explosionRadius sets the force falloff.
        tempColiders = Physics.OverlapSphere(transform.position, overlapRadius);

        foreach (var obj in tempColiders)
        {
            if (obj.GetComponent<Zombie>())
            {
                obj.GetComponent<Zombie>().Damage(transform.position, force, explosionRadius, Zombie.ParticleType.Blood);
            }
            else if (obj.gameObject.layer == 12 || obj.gameObject.layer == 9)
            {
                if (obj.GetComponent<Rigidbody>())
                {
                    // force / 4 is integer division, so a force of 10 gives an impulse of 2, and
                    // the 3.0 upward modifier lifts bodies as they are pushed.
                    obj.GetComponent<Rigidbody>().AddExplosionForce(force / 4, transform.position, explosionRadius, 3.0f, ForceMode.Impulse);
                }
            }
        }

        Destroy(gameObject);
    }
}
