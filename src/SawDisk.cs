/*
 * Projectile that damages zombies it passes through and stays alive after each hit.
 */
using UnityEngine;

public class SawDisk : MonoBehaviour {

    public int force;
    public int forceForZombie;
    public int radius;
    public LayerMask mask;

    public Vector3 targetPos;

    public Rigidbody rb;

    public void SetRocketParametrs(Vector3 targetPos) {
        this.targetPos = targetPos;
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == 10)//Если попали по врагу
        {
            if (other.GetComponent<Zombie>()) {
                // The kill counter rises on every trigger entry by a zombie on layer 10, so one
                // zombie touched twice counts twice.
                StaticScript.killedZombies++;
                other.GetComponent<Zombie>().Damage(transform.position, forceForZombie, 100, Zombie.ParticleType.Blood);
            }
        }
    }
}
