/*
 * A projectile that, on touching anything outside layers 9 and 2, either damages a zombie and
 * counts a kill or pushes any other rigidbody with mass-independent acceleration. It then removes
 * itself 1.5 seconds later.
 */
using UnityEngine;

public class ElectroBall : MonoBehaviour
{
    public int force;
    public int forceForZombie;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer != 9 &&   other.gameObject.layer != 2)
        {
            if(other.GetComponent<Zombie>())
            {
                StaticScript.killedZombies++;
                other.GetComponent<Zombie>().Damage(transform.position, forceForZombie, 100, Zombie.ParticleType.Electro);
            }
            else if(other.GetComponent<Rigidbody>())
                other.GetComponent<Rigidbody>().AddExplosionForce(force, transform.position, 100, 3, ForceMode.Acceleration);
            Destroy(gameObject, 1.5f);
        }

    }
}
