/*
 * Lets the player preview car materials and buy one. Switching shows the buy button only when the
 * preview differs from the material saved for the current car. Buying charges colorPrice and saves
 * the preview, and leaving restores the saved material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorMenu : MonoBehaviour
{
    private Garage garage;
    public int colorPrice;
    public GameObject ByButton;

    private string curMaterialName;

    public void Start()
    {
        // Garage must sit on this same object; every other method goes through it.
        garage = GetComponent<Garage>();
    }

    public void SwitchColor(bool direct)
    {
        curMaterialName = garage.curCar.GetComponent<CarColor>().SwitchMaterial(direct);
        if (PlayerPrefs.GetString(garage.curCar.name + "material") != curMaterialName)
        {
            ByButton.SetActive(true);
            ByButton.GetComponent<Button>().interactable = StaticScript.CheckMoney(colorPrice);
        }
        else
            ByButton.SetActive(false);

    }

    public void ByColor()
    {
        StaticScript.SpendMoney(colorPrice);
        garage.RefreshMoney();
        garage.curCar.GetComponent<CarColor>().SetMaterial(curMaterialName);

        PlayerPrefs.SetString(garage.curCar.name + "material", curMaterialName);
        ByButton.SetActive(false);
    }
    public void ExitInColorMenu()
    {
        garage.curCar.GetComponent<CarColor>().SetMaterial(PlayerPrefs.GetString(garage.curCar.name + "material"));
    }

}
