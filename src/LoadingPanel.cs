/*
 * Shows a loading screen only on the first Awake in a run of the game, tracked by the static
 * StaticScript.firstStart; later loads of the scene show the garage canvas and main camera
 * straight away. After three seconds, a player without the "TutorialStart" key gets the starter
 * car seeded with fixed upgrade levels and is sent to the "Level-9" scene. Otherwise the loading
 * view is swapped for the garage view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingPanel : MonoBehaviour
{
    public GameObject loadingPanel;


    public GameObject camera1;
    public GameObject canvas;
    public GameObject mainCamera;

    public GameObject startCar;

    void Awake()
    {
        if (!StaticScript.firstStart)
        {
            // Because the flag is static, it survives scene loads, so coming back to this scene
            // skips the panel.
            StaticScript.firstStart = true;
            StartCoroutine(ActivateLoadingPanel());
            canvas.GetComponent<Canvas>().enabled = false;
            loadingPanel.SetActive(true);
            camera1.SetActive(true);
            mainCamera.SetActive(false);
        }
        else
        {
            loadingPanel.SetActive(false);
            canvas.GetComponent<Canvas>().enabled = true;
            camera1.SetActive(false);
            mainCamera.SetActive(true);
        }
    }

    IEnumerator ActivateLoadingPanel()
    {
        yield return new WaitForSeconds(3);

        if (!PlayerPrefs.HasKey("TutorialStart"))
        {
            PlayerPrefs.SetInt("TutorialStart", 1);

            StaticScript.curCar = startCar;
            PlayerPrefs.SetInt(startCar.name + "Wheels", 0);
            // The "Weapons" key set here is the one MachineGun.StartGame reads to choose the
            // starter car's ammo.
            PlayerPrefs.SetInt(startCar.name + "Weapons", 3);
            PlayerPrefs.SetInt(startCar.name + "Armor", 3);
            PlayerPrefs.SetInt(startCar.name + "Fuel", 5);
            PlayerPrefs.SetInt(startCar.name + "Transmission", 5);
            PlayerPrefs.SetInt(startCar.name + "Engine", 5);
            PlayerPrefs.SetInt(startCar.name + "wheelBreakTorqueLevel", 0);
            PlayerPrefs.SetInt(startCar.name + "Turbo", 5);


            SceneManager.LoadSceneAsync("Level-9");
        }
        else
        {
            loadingPanel.SetActive(false);
            canvas.GetComponent<Canvas>().enabled = true;
            camera1.SetActive(false);
            mainCamera.SetActive(true);
        }
    }
}
