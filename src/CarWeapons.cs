/*
 * Handles what happens when the car hits things: zombies on layer 10 cut its speed by an amount
 * scaled by the current armor strength and deal damage, layer-23 objects become loose physics
 * bodies, and collisions may leave blood decals or sparks. Damage lowers carsStats.hP, updates the
 * HP bar, sheds active armor pieces below 70%, 50% and 30% of starting HP, lights the engine fire
 * at half, and at zero reports Dead and blows the car apart. StartGame must run before any hit,
 * since it fetches the components and sets the starting armor strength and HP.
 */
using NWH.WheelController3D;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Random = UnityEngine.Random;

public class CarWeapons : MonoBehaviour
{
    private CarsStats carsStats;
    private CarControll carControll;
    private Rigidbody rb;
    [HideInInspector]
    public HpBar hpBar;
    public GameObject engineFire, defeatFire, defeatExplosion, bloodDecal;
    /// <summary>
    /// A zombie trigger that is detached from the car; Update moves it to the car's position each
    /// frame, but not its rotation.
    /// </summary>
    Transform activatorCollider;
    public AudioSource explosionSound;
    public GameObject sparksParticle;
    private float curArmorStrength;
    private GameObject tempZombie;
    private void Start()
    {
        if (!activatorCollider)
        {
            // Unparented so the trigger leaves the car's hierarchy while Update keeps it at the
            // car's position.
            activatorCollider = transform.Find("TriggerForZombies");
            activatorCollider.parent = null;
        }
    }
    public void StartGame()
    {
        carsStats = GetComponent<CarsStats>();
        rb = GetComponent<Rigidbody>();
        carControll = GetComponent<CarControll>();
        // The saved armor level counts back from index 3: level 0 or a missing key uses
        // armorStrenght[3], and level 2 uses [1].
        curArmorStrength = carsStats.armorStrenght[3 - PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", "") + "Armor")];
        // standartHp is only set when an HP bar is assigned.
        if (hpBar)
        {
            hpBar.standartHp = carsStats.hP;
            standartHp = carsStats.hP;
        }
    }

    private void Update()
    {
        activatorCollider.position = transform.position;
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 10)
        {
            // Only the last zombie hit is remembered, so repeated entries by the same one are
            // ignored, but it counts again after a different zombie.
            if (tempZombie != other.gameObject)
            {
                    // Velocity is scaled by 1 - (1 - strength) × armor strength; a strength of 0.5
                    // and an armor strength of 0.4 keep 80% of the speed.
                    rb.velocity *= (1f - ((1 - other.GetComponent<Zombie>().strength) * curArmorStrength));
                // Ice zombies slow the car but deal no damage.
                if (other.GetComponent<Zombie>().particleTypeStandart != Zombie.ParticleType.Ice)
                {
                    Damage(other.GetComponent<Zombie>().damage);
                }
                tempZombie = other.gameObject;
                StaticScript.killedZombies++;
            }
        }
        if(other.gameObject.layer == 23)
        {
            try
            {
                // A layer-23 object becomes a solid 100-mass body on layer 12 the first time it is
                // hit; one that already has a Rigidbody is left alone.
                if (!other.GetComponent<Rigidbody>())
                {
                    other.GetComponent<Collider>().isTrigger = false;
                    other.gameObject.AddComponent<Rigidbody>().mass = 100;
                    other.gameObject.layer = 12;
                }
            }
            catch (System.NullReferenceException)
            {
                Debug.LogError("Что-то пошло не так");
            }
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        // Integer Range(0, 100) returns 0 to 99, so 19 of 100 values spawn a decal, parented to
        // the car.
        if (Random.Range(0, 100) > 80)
        {          
            Instantiate(bloodDecal, collision.GetContact(0).point, Quaternion.identity, transform);
        }
        for (int a = 0; a < collision.contacts.Length; a++)
        {
            // Sparks spawn at each contact point touching a layer-17 collider.
            if (collision.contacts[a].otherCollider.gameObject.layer == 17)
            {
                Instantiate(sparksParticle, collision.contacts[a].point, Quaternion.identity);
            }
        }
    }
    private void Explosion()
    {
        CameraShake.cameraShake.Shake(10, 0.5f);
        List<WheelController> wheels = new List<WheelController>();
        wheels.AddRange(carControll.wheelsF);
        wheels.AddRange(carControll.wheelsR);

        // Wheel controllers stop, each wheel's child 0 gets a box collider and a 100-mass
        // Rigidbody, and child 1 is hidden.
        foreach (WheelController w in wheels)
        {
            w.enabled = false;
            w.transform.GetChild(0).gameObject.AddComponent<BoxCollider>();
            w.transform.GetChild(0).gameObject.AddComponent<Rigidbody>().mass = 100;
            w.transform.GetChild(1).gameObject.SetActive(false);
        }
        // Force 500 from the car's own position, with radius 100.
        rb.AddExplosionForce(500, transform.position, 100);
        defeatExplosion.SetActive(true);
        defeatFire.SetActive(true);
        explosionSound.Play();
    }
    /// <summary>
    /// Fractions of starting HP below which armorObj entries 0, 1 and 2 fall off.
    /// </summary>
    float[] tempHpForArmor = new float[3] { 0.7f, 0.5f, 0.3f };
    int standartHp;
    bool defeat;
    public void Damage(int damage)
    {
        if (!defeat)
        {
            carsStats.hP -= damage;
            hpBar.DecreaseHp(carsStats.hP);
            // At most one active piece falls per hit because of the break; with 100 starting HP, a
            // hit down to 40 drops piece 0 (40 < 70), and piece 1 waits for the next hit even
            // though 40 < 50.
            for (int a = 0; a < carsStats.armorObj.Length; a++)
            {
                if (carsStats.armorObj[a].activeSelf && carsStats.hP < standartHp * tempHpForArmor[a])
                {
                    List<GameObject> parts = new List<GameObject>();
                    for (int c = 0; c < carsStats.armorObj[a].transform.childCount; c++)
                    {
                        parts.Add(carsStats.armorObj[a].transform.GetChild(c).gameObject);
                    }
                    for (int c = 0; c < parts.Count; c++)
                    {
                        parts[c].AddComponent<Rigidbody>();
                        parts[c].AddComponent<MeshCollider>().convex = true;
                        parts[c].transform.parent = null;
                        // Armor strength moves to a later index once a piece falls: saved level 2
                        // with piece 0 gives index 2.
                        curArmorStrength = carsStats.armorStrenght[3 - PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", "") + "Armor") + a + 1];
                    }
                    carsStats.armorObj[a].SetActive(false);
                    break;
                }
            }
            // Integer division, so 101 starting HP lights the fire at 50 or below.
            if (carsStats.hP <= standartHp / 2)
            {
                engineFire.SetActive(true);
            }

            if (carsStats.hP <= 0)
            {
                // Setting defeat blocks all later damage, so Finish and Explosion run once.
                defeat = true;
                carControll.gameManager.Finish(GameManager.GameEndState.Dead);
                Explosion();
            }
        }
    }
}
