/*
 * A freeze gun that works while the Fire input value is positive and the saved upgrade level has
 * ammo. On each physics step it plays ice particles and a sound and calls Freezed on every zombie
 * inside a box, spending one round per fireRate interval. Otherwise the particles stop and the
 * sound is halted. StartGame reads the level and adds its ammo to the counter text.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
public class FreezeGun : MonoBehaviour
{
    public float fireRate;
    public int[] ammoCounts;

    private float fire;

    public Text ammoCountText;


    private int curLevel;
    private CarController inputs;

    public ParticleSystem IceParticle;
    public Transform collidePos;
    public AudioSource audioSource;
    public BoxCollider boxCollider;

    private float tempDelayForFire;

    public void Awake()
    {
        inputs = new CarController();
        inputs.Car.Fire.performed += g => { fire = g.ReadValue<float>(); tempDelayForFire = 0;
        };
    }

    public void StartGame()
    {
        // The key comes from the car two parents up with "(Clone)" removed; with no saved key,
        // curLevel stays 0 and the gun never fires.
        if (PlayerPrefs.HasKey(transform.parent.parent.name.Replace("(Clone)", "") + "Weapons"))
        {
            curLevel = PlayerPrefs.GetInt(transform.parent.parent.name.Replace("(Clone)", "") + "Weapons");
            if (ammoCountText && curLevel > 0)
                ammoCountText.text = (int.Parse(ammoCountText.text) + ammoCounts[curLevel - 1]).ToString();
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
        if (fire > 0)
        {
            if (curLevel != 0 && ammoCounts[curLevel - 1] > 0)
            {
                IceParticle.enableEmission = true;
                IceParticle.Play();
                // Checking isPlaying keeps the clip from restarting on every step.
                if (!audioSource.isPlaying)
                    audioSource.Play();

                if (tempDelayForFire <= 0)
                {
                    tempDelayForFire = fireRate;
                    ammoCounts[curLevel - 1]--;
                    ammoCountText.text = (int.Parse(ammoCountText.text) - 1).ToString();
                }
                else
                {
                    // The delay counts down 0.01 per physics step, not by elapsed time.
                    tempDelayForFire -= 0.01f;
                }
                // The tested box has the collider's size and turns with it.
                Collider[] overlapedObj = Physics.OverlapBox(collidePos.position, boxCollider.size / 2, boxCollider.transform.rotation);
                // Unlike the other guns, no kill is counted here.
                for (int i = 0; i < overlapedObj.Length; i++)
                {
                    if (overlapedObj[i].GetComponent<Zombie>())
                    {
                        overlapedObj[i].GetComponent<Zombie>().Freezed();
                    }
                }

            }
            else
            {
                IceParticle.enableEmission = false;
                audioSource.Stop();
            }
        }
        else
        {
            IceParticle.enableEmission = false;
            audioSource.Stop();
        }
    }
}
