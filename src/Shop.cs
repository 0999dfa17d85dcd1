/*
 * Shop for in-app purchases: money packs scaled by the last opened car's price, a permanent
 * double-money flag and infinite fuel. Start finds the car whose name matches the saved
 * LastOpenedCar, falling back to the first garage car, fills the four reward labels and hides
 * upgrades already owned. Purchase callbacks set PlayerPrefs flags that StaticScript.AddMoney and
 * the garage read. A pending panel stays up from checkout until a purchase result arrives or 60
 * seconds pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;

public class Shop : MonoBehaviour {
    public Text[] purcaseButtonReward;
    public GameObject x2Money;
    public GameObject fuel;
    public Transform AddMoneyEffect;
    public GameObject pendingPurcasePanel;

    CarsStats lastOpenedCar;

    private void Start() {
        lastOpenedCar = GetComponent<Garage>().cars[0].GetComponent<CarsStats>();

        foreach (var item in GetComponent<Garage>().cars) {
            if (item.name == PlayerPrefs.GetString("LastOpenedCar")) {
                lastOpenedCar = item.GetComponent<CarsStats>();
            }
        }

        // Rewards are 1, 2, 3 and 8 times the price, so a car priced at 500 shows +500, +1000,
        // +1500 and +4000.
        purcaseButtonReward[0].text = "+" + lastOpenedCar.price;
        purcaseButtonReward[1].text = "+" + 2 * lastOpenedCar.price;
        purcaseButtonReward[2].text = "+" + 3 * lastOpenedCar.price;
        purcaseButtonReward[3].text = "+" + 8 * lastOpenedCar.price;

        // Only the presence of the key matters here, not its stored value.
        if (PlayerPrefs.HasKey("X2Money")) {
            x2Money.SetActive(false);
        }
        if (PlayerPrefs.HasKey("InfiniteFuel")) {
            fuel.SetActive(false);
        }
    }

    public void X2Money() {
        PlayerPrefs.SetInt("X2Money", 1);
        // The button is hidden after a 0.5 second delay rather than at once.
        StartCoroutine(DisableButton(x2Money));
    }

    IEnumerator DisableButton(GameObject button) {
        yield return new WaitForSeconds(0.5f);
        button.SetActive(false);
    }

    public void InfiniteFuel() {
        PlayerPrefs.SetInt("InfiniteFuel", 1);
        GetComponent<Garage>().fuelCount.gameObject.SetActive(false);
        GetComponent<Garage>().InfiniteFuel.gameObject.SetActive(true);
        StartCoroutine(DisableButton(fuel));
    }

    public void PurcaseMoney(int moneyNumber) {
        AddMoneyEffect.gameObject.SetActive(true);
        // Effect children are found by name, so the effect needs children named "1" to "4" plus
        // "Reward".
        AddMoneyEffect.Find(moneyNumber.ToString()).gameObject.SetActive(true);

        // Numbers outside 1 to 4 show the effect but add no money.
        switch (moneyNumber) {
            case 1:
                GetComponent<Garage>().AddMoney(lastOpenedCar.price);
                AddMoneyEffect.Find("Reward").GetComponent<Text>().text = "+" + lastOpenedCar.price;
                break;
            case 2:
                GetComponent<Garage>().AddMoney(lastOpenedCar.price * 2);
                AddMoneyEffect.Find("Reward").GetComponent<Text>().text = "+" + lastOpenedCar.price * 2;
                break;
            case 3:
                GetComponent<Garage>().AddMoney(lastOpenedCar.price * 3);
                AddMoneyEffect.Find("Reward").GetComponent<Text>().text = "+" + lastOpenedCar.price * 3;
                break;
            case 4:
                GetComponent<Garage>().AddMoney(lastOpenedCar.price * 8);
                AddMoneyEffect.Find("Reward").GetComponent<Text>().text = "+" + lastOpenedCar.price * 8;
                break;
        }
    }

    public void Checkout(GameObject button)
    {
        pendingPurcasePanel.SetActive(true);
        StartCoroutine(PendingPurcasePanel());
    }

    public void RestorePurcase(Product product)
    {
        // Restored products are matched by id, and any id other than these two is only logged.
        Debug.Log(product.definition.id);
        if (product.definition.id == "moneyx2")
        {
            X2Money();
        }
        if (product.definition.id == "fuel11")
        {
            InfiniteFuel();
        }

    }

    IEnumerator PendingPurcasePanel()
    {
        // The panel hides itself after 60 seconds if neither Purchase nor PurchaseFailed has
        // closed it first.
        yield return new WaitForSeconds(60);
        pendingPurcasePanel.SetActive(false);
    }

    public void Purchase(Product product)
    {
        pendingPurcasePanel.SetActive(false);
    }

    public void PurchaseFailed(Product product, PurchaseFailureReason purchaseFailure)
    {
        pendingPurcasePanel.SetActive(false);
    }
}
