/*
 * Fires a car-mounted machine gun at zombies. An input action records the fire value, and
 * FixedUpdate fires on a countdown while ammo remains for the car's weapon level. StartGame must
 * be called to load that level from PlayerPrefs, using the name of the object two levels up with
 * "(Clone)" removed; until then curLevel is 0 and the gun never fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class MachineGun : MonoBehaviour
{
    CarController inputs;
    public ParticleSystem particle;
    public AudioSource audioSource;
    public LayerMask mask;

    public float fireRate;
    public float distance;
    public float radius;
    public int force;
    int curLevel;

    public int[] ammoCounts;

    float fire;
    float tempDelayForFire;

    Collider[] tempColiders;

    public Text ammoCountText;

    public void Awake()
    {
        inputs = new CarController();
        // The lambda keeps the last performed value, and FixedUpdate fires while that value is
        // above zero.
        inputs.Car.Fire.performed += g => fire = g.ReadValue<float>();
    }

    public void StartGame()
    {
        if (PlayerPrefs.HasKey(transform.parent.parent.name.Replace("(Clone)", "") + "Weapons"))
        {
            curLevel = PlayerPrefs.GetInt(transform.parent.parent.name.Replace("(Clone)", "") + "Weapons");
            if (ammoCountText && curLevel > 0)
            {
                // ammoCounts is indexed by level minus one, so level 3 adds ammoCounts[2] to
                // whatever the text already shows.
                ammoCountText.text = (int.Parse(ammoCountText.text) + ammoCounts[curLevel - 1]).ToString();
            }
        }
    }

    private void OnEnable()
    {
        inputs.Car.Enable();
    }

    private void OnDisable()
    {
        inputs.Car.Disable();
    }

    private void FixedUpdate()
    {
        if (fire > 0 && curLevel != 0 && ammoCounts[curLevel - 1] > 0)
        {
            // The countdown drops by 0.01 per physics step whatever the timestep, so fireRate
            // counts in those steps; a fireRate of 0.1 fires about every eleventh step while the
            // trigger is held.
            if (tempDelayForFire <= 0)
            {
                tempDelayForFire = fireRate;
                Fire();
            }
            else tempDelayForFire -= 0.01f;
        }
    }

    void Fire()
    {
        tempColiders = Physics.OverlapSphere(transform.position + transform.forward * distance, radius, mask);

        // Ammo is spent and a kill counted only when the sphere finds a target.
        if (tempColiders.Length != 0)
        {
            StaticScript.killedZombies++;
            ammoCounts[curLevel - 1]--;
            ammoCountText.text = (int.Parse(ammoCountText.text) - 1).ToString();

            // Any collider the mask lets through is expected to carry a Zombie component.
            tempColiders[Random.Range(0, tempColiders.Length)].GetComponent<Zombie>().Damage(transform.position, force, 100, Zombie.ParticleType.Blood);

            particle.Play(true);
            audioSource.Play();
            tempColiders = null;
        }
    }
}
