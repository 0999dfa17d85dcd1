/*
 * Projectile that explodes on its first trigger contact with an object outside layers 9 and 2,
 * pushing or damaging everything nearby.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {
    public GameObject explosinParticle;
    public int force;
    public int forceForZombie;
    public int radius;
    public LayerMask mask;

    public Vector3 targetPos;

    Collider[] tempColiders;

    public void SetRocketParametrs(Vector3 targetPos) {
        this.targetPos = targetPos;
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer != 9 & other.gameObject.layer != 2) //Если этот обьект не игрок
        {

            // Every collider on mask layers within radius is hit. Zombies take Damage with
            // forceForZombie and fire particles. Other rigidbodies get an explosion force of
            // force, with a fixed radius of 100 and an upward modifier of 3, applied as a velocity
            // change. A collider that has both a Zombie and a Rigidbody gets only the Damage call.
            tempColiders = Physics.OverlapSphere(transform.position, radius, mask);
            foreach (var item in tempColiders) {
                if (item.GetComponent<Zombie>()) {
                    item.GetComponent<Zombie>().Damage(transform.position, forceForZombie, 100, Zombie.ParticleType.Fire);
                } else if (item.GetComponent<Rigidbody>()) {
                    item.GetComponent<Rigidbody>().AddExplosionForce(force, transform.position, 100, 3, ForceMode.VelocityChange);
                }
            }

            // The explosion effect is spawned rotated -90 degrees about x, and then the rocket
            // destroys itself, so each rocket explodes once.
            Instantiate(explosinParticle, transform.position, Quaternion.Euler(-90, 0, 0));
            Destroy(gameObject);
        }
    }
}
