/*
 * An upgrade-gated gun that spawns a ball on each Fire press and drains its ammo pool while the
 * input value stays positive. StartGame picks the level from saved prefs and adds that level's
 * ammo to the on-screen counter.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
public class ElectroGun : MonoBehaviour
{
    public float fireRate;
    public int[] ammoCounts;

    private float fire;

    public Text ammoCountText;


    private int curLevel;
    private CarController inputs;

    public int force;
    public int forceForZombie;
    public GameObject ElectroParticle;
    public Transform spawnPos;
    private float tempDelayForFire;
    public void Awake()
    {
        inputs = new CarController();
        inputs.Car.Fire.performed += g =>
        {
            fire = g.ReadValue<float>(); tempDelayForFire = 0;
            // The ball spawns on the press event itself, not in FixedUpdate, so spawning is not
            // rate-limited; it needs a saved level and rounds left in its pool.
            if (g.ReadValue<float>() == 1 && curLevel != 0 && ammoCounts[curLevel - 1] > 0)
            {
                // Zeroing the x and z quaternion parts leaves a turn about the vertical axis,
                // written back to the gun and used for the ball.
                Quaternion rotation = transform.rotation;
                rotation.x = 0;
                rotation.z = 0;
                transform.rotation = rotation;
                Instantiate(ElectroParticle, spawnPos.position, rotation);
            }
        };
    }

    public void StartGame()
    {
        // The level key is read from the car two parents up, with any "(Clone)" suffix removed.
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
                if (tempDelayForFire <= 0)
                {
                    tempDelayForFire = fireRate;
                    ammoCounts[curLevel - 1]--;
                    ammoCountText.text = (int.Parse(ammoCountText.text) - 1).ToString();
                }
                else
                {
                    // The delay drops 0.01 per physics step, not by elapsed time. With fireRate
                    // 0.05, rounds are spent about six steps apart.
                    tempDelayForFire -= 0.01f;
                }
            }
        }
    }
}
