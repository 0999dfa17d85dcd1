/*
 * A particle weapon that works while the Fire input value is positive and the saved upgrade level
 * has ammo. On each physics step it plays its particles and damages every zombie inside a box. It
 * spends one round per fireRate interval. StartGame reads the level and adds its ammo to the
 * counter text.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
public class FireGun : MonoBehaviour
{
    public float fireRate;
    public int[] ammoCounts;

    private float fire;

    public Text ammoCountText;


    private int curLevel;
    private CarController inputs;

    public int force;
    public int forceForZombie;

    public ParticleSystem fireParticle;
    public Transform collidePos;
    public BoxCollider boxCollider;
    private float tempDelayForFire;
    public void Awake()
    {
        inputs = new CarController();
        inputs.Car.Fire.performed += g =>
        {
            // Each press resets the delay, so the first firing step spends a round at once.
            fire = g.ReadValue<float>(); tempDelayForFire = 0;
        };
    }

    public void StartGame()
    {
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
            // curLevel 0 means no weapon upgrade; the pool for the level drains one per fireRate
            // interval.
            if (curLevel != 0 && ammoCounts[curLevel-1]>0)
            {
                // Emission is switched back on here because every non-firing step switches it off.
                fireParticle.enableEmission = true;
                fireParticle.Play();

                if (tempDelayForFire <= 0)
                {
                    tempDelayForFire = fireRate;
                    ammoCounts[curLevel - 1]--;
                    ammoCountText.text = (int.Parse(ammoCountText.text) - 1).ToString();
                }
                else
                {
                    // The countdown is 0.01 per physics step, not elapsed time. With fireRate
                    // 0.03, a round goes about every fourth step.
                    tempDelayForFire -= 0.01f;
                }
                // The tested box has the collider's size and turns with it.
                Collider[] overlapedObj = Physics.OverlapBox(collidePos.position, boxCollider.size / 2, boxCollider.transform.rotation);
                // Damage is not tied to the ammo interval. Each zombie in the box is hit and
                // counted as killed on every step it stays there, including the step that spends
                // the last round.
                for(int i=0;i< overlapedObj.Length; i++)
                {
                    if (overlapedObj[i].GetComponent<Zombie>())
                    {
                        StaticScript.killedZombies++;
                        overlapedObj[i].GetComponent<Zombie>().Damage(transform.position, forceForZombie, 100, Zombie.ParticleType.Fire);
                    }
                }

            }
            else
            {
                fireParticle.enableEmission = false;
            }
        }
        else
        {
            fireParticle.enableEmission = false;
        }
    }
}
