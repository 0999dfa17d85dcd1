/*
 * Spawns the car prefab stored in StaticScript.curCar at spawnPos when the level starts, then
 * connects that copy to this scene's UI, camera and GameManager. The new instance is stored in
 * StaticScript.curCarForLevel. Its CarControll receives the dial arrows and the GameManager, its
 * CarWeapons receives the HP bar, and its CarsStats loads saved parameters, all before
 * GameManager.StartGame runs. Weapon children under the car's weapon objects are then given the
 * shared ammo Text and started.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.UI;

public class PlayerSpawner : MonoBehaviour {
    public CinemachineVirtualCamera camera;
    public Transform spawnPos;
    public RectTransform speedometrArrow, turboTimerArrow, fuelArrow;
    public GameObject curCar;
    public GameObject fireButton;
    public GameObject turboButton;
    public GameObject ammoElement;
    public HpBar hpBar;
    public Text ammoCount;

    void Start() {
        Debug.Log(StaticScript.curCar);
        // The prefab is instantiated rather than used directly, so every change below touches only
        // this level's copy.
        curCar = Instantiate(StaticScript.curCar, spawnPos.position, spawnPos.rotation);
        StaticScript.curCarForLevel = curCar;
        curCar.SetActive(true);

        curCar.GetComponent<CarControll>().driveEnabled = true;

        curCar.GetComponent<CarControll>().speedometrArrow = speedometrArrow;
        curCar.GetComponent<CarControll>().turboTimerArrow = turboTimerArrow;
        curCar.GetComponent<CarControll>().fuelArrow = fuelArrow;

        curCar.GetComponent<CarControll>().gameManager = GetComponent<GameManager>();

        curCar.GetComponent<CarControll>().engineSound.enabled = true;
        // Turning off kinematic mode lets physics move the car now that driving is enabled.
        curCar.GetComponent<Rigidbody>().isKinematic = false;

        curCar.GetComponent<CarWeapons>().hpBar = hpBar;
        curCar.GetComponent<CarsStats>().GetSaveParametrs();

        camera.Follow = curCar.transform;
        camera.LookAt = curCar.transform;

        GetComponent<GameManager>().StartGame();

        // Only weaponObj[0] decides whether the fire button shows, and the ammo element then
        // copies the fire button's state.
        fireButton.SetActive(curCar.GetComponent<CarsStats>().weaponObj[0].activeSelf);

        ammoElement.SetActive(fireButton.activeSelf);

        turboButton.SetActive(curCar.GetComponent<CarsStats>().turboObj.activeSelf);

        // Each child is tested in the order MachineGun, RocketLauncher, FireGun, ElectroGun,
        // FreezeGun, and only the first match is wired. All of them share one ammoCount Text, and
        // RocketLauncher.StartGame parses that text and adds to it, so the text must hold an
        // integer before this loop runs.
        foreach (var item in curCar.GetComponent<CarsStats>().weaponObj) {
            for (int i = 0; i < item.transform.childCount; i++) {
                if (item.transform.GetChild(i).GetComponent<MachineGun>()) {
                    item.transform.GetChild(i).GetComponent<MachineGun>().ammoCountText = ammoCount;
                    item.transform.GetChild(i).GetComponent<MachineGun>().StartGame();
                } else if (item.transform.GetChild(i).GetComponent<RocketLauncher>()) {
                    item.transform.GetChild(i).GetComponent<RocketLauncher>().ammoCountText = ammoCount;
                    item.transform.GetChild(i).GetComponent<RocketLauncher>().StartGame();
                } else if (item.transform.GetChild(i).GetComponent<FireGun>()) {
                    item.transform.GetChild(i).GetComponent<FireGun>().ammoCountText = ammoCount;
                    item.transform.GetChild(i).GetComponent<FireGun>().StartGame();
                } else if (item.transform.GetChild(i).GetComponent<ElectroGun>()) {
                    item.transform.GetChild(i).GetComponent<ElectroGun>().ammoCountText = ammoCount;
                    item.transform.GetChild(i).GetComponent<ElectroGun>().StartGame();
                } else if (item.transform.GetChild(i).GetComponent<FreezeGun>()) {
                    item.transform.GetChild(i).GetComponent<FreezeGun>().ammoCountText = ammoCount;
                    item.transform.GetChild(i).GetComponent<FreezeGun>().StartGame();
                }
            }
        }
    }
}
