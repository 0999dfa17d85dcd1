/*
 * Automatic car turret that fires rockets or saw disks at the first target found in a sphere ahead
 * while the Fire input is held. Awake builds the input actions and disables the component in the
 * Garage scene. StartGame reads the car's saved weapon level from PlayerPrefs and adds that
 * level's ammo to the shared ammo text. FixedUpdate eases the turret toward its parent's rotation
 * and counts down the fire delay, and Fire aims, spends one round and spawns the projectile.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RocketLauncher : MonoBehaviour {
    /// <summary>
    /// A Rocket is spawned aimed at the target and given its position, while a Disk is spawned with
    /// the turret's yaw-only rotation.
    /// </summary>
    public enum RocketType {
        Rocket,
        Disk
    }
    public RocketType rocketType;
    public LayerMask mask;
    public float fireRate, distance, radius;
    /// <summary>
    /// Ammo per weapon level, indexed by curLevel - 1 and decremented in place as rounds are fired.
    /// </summary>
    public int[] ammoCounts;
    float fire;
    public Text ammoCountText;
    public GameObject rocket;
    public Transform spawnPos;
    CarController inputs;
    int curLevel;
    float tempDelayForFire;
    Quaternion tempRot;
    Collider[] tempColiders;

    public void Awake() {
        if (SceneManager.GetActiveScene().name == "Garage") {
            GetComponent<RocketLauncher>().enabled = false;
        }
        inputs = new CarController();
        // Each performed Fire event stores the input value and zeroes the delay, so a fresh press
        // fires on the next physics step.
        inputs.Car.Fire.performed += g => {
            fire = g.ReadValue<float>();
            tempDelayForFire = 0;
        };
    }

    public void StartGame() {
        // The key is the grandparent's name with "(Clone)" removed plus "Weapons", so a car named
        // "Car(Clone)" reads "CarWeapons", the same key as its prefab.
        if (PlayerPrefs.HasKey(transform.parent.parent.name.Replace("(Clone)", "") + "Weapons")) {
            curLevel = PlayerPrefs.GetInt(transform.parent.parent.name.Replace("(Clone)", "") + "Weapons");
            if (ammoCountText && curLevel > 0) {
                ammoCountText.text = (int.Parse(ammoCountText.text) + ammoCounts[curLevel - 1]).ToString();
            }
        }
    }

    private void OnEnable() {
        if (SceneManager.GetActiveScene().name == "Garage") {
            GetComponent<RocketLauncher>().enabled = false;
        }
        inputs.Car.Enable();
    }

    private void OnDisable() {
        string curScene = SceneManager.GetActiveScene().name;
        if (curScene == "Garage") {
            GetComponent<RocketLauncher>().enabled = false;
        }
        // In the Garage the input map stays enabled when the component is disabled.
        if (curScene != "Garage") inputs.Car.Disable();
    }

    private void FixedUpdate() {

        // Lerping 1% per physics step slowly brings the turret back to the car's facing after a
        // shot turns it.
        transform.rotation = Quaternion.Lerp(transform.rotation, transform.parent.rotation, 0.01f);

        // curLevel is 0 until StartGame reads a saved level above 0, and the launcher never fires
        // then.
        if (fire > 0 && curLevel != 0 && ammoCounts[curLevel - 1] > 0)//Если стреляет
        {
            if (tempDelayForFire <= 0)//Если время перезарядки кончилось
            {
                tempDelayForFire = fireRate;
                Fire();//Стреляем
            } else tempDelayForFire -= 0.01f;//Если время не закончилось уменьшаем время
        }
    }

    void Fire() {
        // The sphere is centred distance ahead of the parent's position along the turret's forward
        // direction, and only the first collider returned becomes the target.
        tempColiders = Physics.OverlapSphere(transform.parent.position + transform.forward * distance, radius, mask);
        if (tempColiders.Length > 0) {
            tempRot = Quaternion.LookRotation(tempColiders[0].transform.position - transform.position);
            // Zeroing x and z of the quaternion keeps only yaw, so the turret turns toward the
            // target without pitching or rolling.
            tempRot.x = 0; tempRot.z = 0;
            transform.rotation = tempRot;

            // Ammo is spent only when a target exists. With no collider nothing fires, although
            // the delay has already been reset.
            ammoCounts[curLevel - 1]--;
            switch (rocketType) {
                case RocketType.Rocket:
                    Instantiate(rocket, spawnPos.position, Quaternion.LookRotation(tempColiders[0].transform.position - transform.position)).GetComponent<Rocket>().SetRocketParametrs(tempColiders[0].transform.position);
                    break;
                case RocketType.Disk:
                    Instantiate(rocket, spawnPos.position, transform.rotation);
                    break;
            }
            if (ammoCountText) {
                // The text is parsed as an integer, so it must already hold a number.
                ammoCountText.text = (int.Parse(ammoCountText.text) - 1).ToString();
            }
            tempColiders = null;
        }





    }

}
