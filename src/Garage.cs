/*
 * Runs the garage menu: it shows one car at a time from cars, keeps all progress in PlayerPrefs,
 * sells upgrades and car unlocks, refills fuel daily and starts levels. Per-car state lives under
 * keys made of the car name plus a suffix, such as "open", "parts" or an upgrade button's name,
 * and methods read those keys again each time rather than caching them. Start must run first,
 * because ActivateLastCar inside it sets curCar, which most other methods dereference.
 * OpenUpgradePanel stores the clicked button in tempButton and wires the buy button to Upgrade,
 * which then reopens the panel so price and level stay current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using Steamworks;

public class Garage : MonoBehaviour
{
    /// <summary>
    /// These are the garage display objects. StartLevel swaps the chosen one for the allCarsPrefabs
    /// entry with the same name, so names must match across both arrays.
    /// </summary>
    public GameObject[] cars;
    public GameObject[] allCarsPrefabs;


    //все сцены
    public GameObject[] extraLevels;
    /// <summary>
    /// Each extra level is matched to a level by that level's name with "E" appended, and
    /// OpenLevelPanel relies on this to unlock both together.
    /// </summary>
    public GameObject[] levels;

    public GameObject curCar;

    public Text money;
    public Text fuelCount;
    public Text InfiniteFuel;

    public GameObject notFuelPanel;

    public GameObject addFuelADSEffect;


    // Панель апргейдов
    public Transform upgradeButtons;
    public Transform upgradePanel;

    public Transform openCar;

    public Image img_currency;
    public Sprite spr_money;
    public Sprite spr_part;

    public GameObject start;
    public GameObject shop;
    public GameObject loadingPanel;

    public GameObject animationUiGroup;

    public RatingPanel ratingPanel;

    /// <summary>
    /// Holds the button last passed to OpenUpgradePanel. Upgrade builds its PlayerPrefs key from
    /// it, so Upgrade only works after a panel has been opened.
    /// </summary>
    Transform tempButton;

    /// <summary>
    /// These paired flags record which open/locked animation played last. SwitchCar fires "carOpen"
    /// or "carNotOpen" only when the state changes, and the start value of true means the first
    /// open car plays nothing.
    /// </summary>
    bool carOpen = true;
    bool carNotOpen;


    void Awake()
    {
        StaticScript.animationUiGroup = animationUiGroup.GetComponents<AnimationUiGroup>();
    }

    //настройка и инициализация
    public void Start()
    {
        if (SteamManager.Initialized)
        {
            Debug.Log(SteamFriends.GetPersonaName());
        }

        Application.targetFrameRate = 80;


        StaticScript.curLevelName = "";

        // A missing "Money" key marks a first run: coins start at 0, fuel at 3, and every prefab
        // writes its starting parameters.
        if (!PlayerPrefs.HasKey("Money"))
        {
            PlayerPrefs.SetInt("Money", 0);
            //сохраняем количество топлива
            PlayerPrefs.SetInt("fuel", 3);
            PlayerPrefs.SetInt("CurData", System.DateTime.Now.Day);

            foreach (var k in allCarsPrefabs) k.GetComponent<CarsStats>().SetSaveParametrs();
        }

        // Only the day of the month is stored, so any change in that number refills fuel to 3. For
        // example, a stored 14 and a current 15 reset it.
        if (PlayerPrefs.GetInt("CurData") != System.DateTime.Now.Day)
        {
            PlayerPrefs.SetInt("fuel", 3);
            PlayerPrefs.SetInt("CurData", System.DateTime.Now.Day);
        }

        if (PlayerPrefs.HasKey("InfiniteFuel"))
        {
            fuelCount.gameObject.SetActive(false);
            InfiniteFuel.gameObject.SetActive(true);
        }

        // The first car in cars is marked open on every Start, even on a fresh save.
        PlayerPrefs.SetInt(cars[0].name + "open", 1);

        RefreshMoney();

        fuelCount.text = PlayerPrefs.GetInt("fuel") + "/3";


        if (PlayerPrefs.HasKey("Tutorial-4"))
        {
            StaticScript.tutorial.SelectTutorial("Tutorial-1,Tutorial-5");
        }

        ActivateLastCar();
    }

    public void SetFPS(float fps)
    {
        Application.targetFrameRate = (int)fps;
    }

    //убираем анимацию перезагрузки тачки и активируем модели изменений

    public void CloseUpgradePanel()
    {
        curCar.GetComponent<CarsStats>().ActivateAtachmentsAnim();
    }

    //активация последней выбранной тачки
    void ActivateLastCar()
    {
        // Every car is hidden and only the one named in "LastCar" is shown; if no name matches,
        // curCar keeps its inspector value. Without the key, cars[0] is used and active states are
        // left as they are.
        if (PlayerPrefs.HasKey("LastCar"))
        {
            foreach (var k in cars)
            {
                k.SetActive(false);

                if (k.name == PlayerPrefs.GetString("LastCar"))
                {
                    k.SetActive(true);
                    curCar = k;
                }
            }
        }
        else
        {
            curCar = cars[0];
        }

        // At this point StaticScript.curCar holds the garage display object; StartLevel later
        // replaces it with the matching prefab.
        StaticScript.curCar = curCar;
        curCar.GetComponent<CarsStats>().GetSaveParametrs();
        RefreshUpgradeButtons();
    }


    public void OpenCar()
    {
        // Two cars are bought with 10000 coins, and every other car opens once 30 parts are saved
        // for it; the parts are checked but not subtracted. Both paths mark the car open, store it
        // as LastOpenedCar and set a Steam achievement whose id is the car name. If neither
        // condition holds, nothing changes.
        if (curCar.name == "BigRig" || curCar.name == "BigBrother")
        {
            if (PlayerPrefs.GetInt("Money") >= 10000)
            {
                PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - 10000);
                RefreshMoney();
                StaticScript.AnimationUISystem("carOpen");
                carNotOpen = false;
                carOpen = true;
                PlayerPrefs.SetInt(curCar.name + "open", 1);
                PlayerPrefs.SetString("LastOpenedCar", curCar.name);

                SteamUserStats.SetAchievement(curCar.name);
                SteamUserStats.StoreStats();

            }
            else
            {
                //не достаточно денег на открытия машины
            }
        }
        else
        {
            if (PlayerPrefs.GetInt(curCar.name + "parts") >= 30)
            {
                PlayerPrefs.SetInt(curCar.name + "open", 1);
                StaticScript.AnimationUISystem("carOpen");
                carNotOpen = false;
                carOpen = true;

                PlayerPrefs.SetString("LastOpenedCar", curCar.name);


                SteamUserStats.SetAchievement(curCar.name);
                SteamUserStats.StoreStats();

            }
        }


    }
    public void AddMoney(int money)
    {
        StaticScript.AddMoney(money);
        RefreshMoney();
    }

    public void RefreshMoney()
    {
        money.text = PlayerPrefs.GetInt("Money").ToString();
    }


    public void OpenUpgradePanel(Transform button)
    {
        tempButton = button;
        // Old listeners are cleared first, so reopening the panel never leaves the buy button
        // calling Upgrade twice or both Upgrade and NotMoney.
        upgradePanel.Find("By").GetComponent<Button>().onClick.RemoveAllListeners();

        upgradePanel.Find("Name").GetComponent<Text>().text = I2.Loc.LocalizationManager.GetTranslation(button.name);
        upgradePanel.Find("Description").GetComponent<Text>().text = button.Find("Description").GetComponent<Text>().text;
        upgradePanel.Find("Price").GetComponent<Text>().text = button.Find("Price").GetComponent<Text>().text;
        upgradePanel.Find("Progress").GetComponent<ProgressBarUpgrade>().SetIndicatorsLength(button.Find("Progress").GetComponent<ProgressBarUpgrade>().allIndicator.Length);
        upgradePanel.Find("Progress").GetComponent<ProgressBarUpgrade>().SetLevel(button.Find("Progress").GetComponent<ProgressBarUpgrade>().curLevel);
        upgradePanel.Find("Image").GetComponent<Image>().sprite = button.Find("Image").GetComponent<Image>().sprite;

        // The saved level is compared with the indicator count, and equal values mean the upgrade
        // is maxed and the buy button stays disabled. Below max, the price text copied from the
        // button is numeric, because RefreshUpgradeButtons writes "Max" only at max.
        if (button.Find("Progress").GetComponent<ProgressBarUpgrade>().allIndicator.Length > PlayerPrefs.GetInt(curCar.name + button.name))
        {
            if (StaticScript.CheckMoney(int.Parse(upgradePanel.Find("Price").GetComponent<Text>().text)))
            {
                upgradePanel.Find("By").GetComponent<Button>().onClick.AddListener(() => { Upgrade(); });
                upgradePanel.Find("Price").GetComponent<Text>().color = Color.white;
                upgradePanel.Find("By").GetComponent<Button>().interactable = true;
            }
            else
            {
                upgradePanel.Find("By").GetComponent<Button>().onClick.AddListener(() => { NotMoney(); });
                upgradePanel.Find("Price").GetComponent<Text>().color = Color.red;
                upgradePanel.Find("By").GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            upgradePanel.Find("Price").GetComponent<Text>().text = "MAX";
            upgradePanel.Find("By").GetComponent<Button>().interactable = false;
        }
    }
    public void Upgrade()
    {
        // The money spent is parsed from the panel text, which still shows the old price because
        // the panel is refreshed only at the end, by OpenUpgradePanel.
        PlayerPrefs.SetInt((curCar.name + tempButton.name), PlayerPrefs.GetInt(curCar.name + tempButton.name) + 1);
        StaticScript.SpendMoney(int.Parse(upgradePanel.Find("Price").GetComponent<Text>().text));

        curCar.GetComponent<CarsStats>().GetSaveParametrs();
        RefreshUpgradeButtons();
        RefreshMoney();
        // Reopening with the same button shows the new level and price and rewires the buy button
        // against the reduced money.
        OpenUpgradePanel(tempButton);
    }

    public void NotMoney()
    {
        Debug.Log("lox");
    }

    public void RefreshUpgradeButtons()
    {
        // Children named "Image" are skipped. Every other child needs Price and Progress children,
        // and its name is the suffix of its upgrade key.
        for (int i = 0; i < upgradeButtons.childCount; i++)
        {

            if (upgradeButtons.GetChild(i).name == "Image") continue;

            // Each step costs a fifth of the car price split over the indicator count, times the
            // next level; both branches give the same value at level 0. With a price of 5000 and 5
            // indicators, the base is 200, so level 0 costs 200 and level 2 costs 600. The int
            // cast drops any fraction.
            if (PlayerPrefs.GetInt(curCar.name + upgradeButtons.GetChild(i).name) == 0)
            {
                upgradeButtons.GetChild(i).Find("Price").GetComponent<Text>().text = ((int)(curCar.GetComponent<CarsStats>().price * 0.2f / upgradeButtons.GetChild(i).Find("Progress").GetComponent<ProgressBarUpgrade>().allIndicator.Length)).ToString();
            }
            else
            {
                upgradeButtons.GetChild(i).Find("Price").GetComponent<Text>().text = ((int)(curCar.GetComponent<CarsStats>().price * 0.2f / upgradeButtons.GetChild(i).Find("Progress").GetComponent<ProgressBarUpgrade>().allIndicator.Length * (PlayerPrefs.GetInt(curCar.name + upgradeButtons.GetChild(i).name) + 1))).ToString();
            }

            // Colour is set before the max check, so a maxed button keeps the colour its last
            // computed price gave it.
            if (PlayerPrefs.GetInt("Money") < int.Parse(upgradeButtons.GetChild(i).Find("Price").GetComponent<Text>().text))
            {
                upgradeButtons.GetChild(i).Find("Price").GetComponent<Text>().color = Color.red;
            }
            else
            {
                upgradeButtons.GetChild(i).Find("Price").GetComponent<Text>().color = Color.white;
            }

            upgradeButtons.GetChild(i).Find("Progress").GetComponent<ProgressBarUpgrade>().SetLevel(PlayerPrefs.GetInt(curCar.name + upgradeButtons.GetChild(i).name));
            // "Max" is written last and replaces the price computed above.
            if (upgradeButtons.GetChild(i).Find("Progress").GetComponent<ProgressBarUpgrade>().allIndicator.Length == PlayerPrefs.GetInt(curCar.name + upgradeButtons.GetChild(i).name))
            {
                upgradeButtons.GetChild(i).Find("Price").GetComponent<Text>().text = "Max";
            }

        }
    }

    public void DeleteAllSave()
    {
        PlayerPrefs.DeleteAll();
    }

    //запуск уровня
    public void StartLevel(Transform level)
    {
        StaticScript.lastGameADSActivete = false;

        //задаем текущую сцену
        StaticScript.curLevelName = level.name;

        // StaticScript.curCar is switched to the prefab with the same name; if no name matches, it
        // keeps its previous value.
        for (int i = 0; i < allCarsPrefabs.Length; i++)
        {
            if (allCarsPrefabs[i].name == curCar.name)
            {
                StaticScript.curCar = allCarsPrefabs[i];
            }
        }



        //если доп уровень
        if (level.name[level.name.Length - 1] == 'E')
        {
            //если количество топлива больше нуля или бесконечное топливо активировано
            if (PlayerPrefs.GetInt("fuel") > 0 || PlayerPrefs.HasKey("InfiniteFuel"))
            {
                //запускаем содержимое доп сцены

                StaticScript.extraLevelCarName = level.Find("Text").GetComponent<Text>().text;

                loadingPanel.SetActive(true);
                StaticScript.extraLevel = true;
                PlayerPrefs.SetInt("fuel", PlayerPrefs.GetInt("fuel") - 1);
                //ссылку на сцену сохраняем в переменной, в обычной сцене ищем такую сцену
                SceneManager.LoadSceneAsync(level.name.Remove(level.name.Length - 1));
            }
            else
            {
                // With no fuel, the empty-fuel panel opens, and the fuel tutorial pair is selected
                // only while the "Tutorial-11" key is absent.
                if (!PlayerPrefs.HasKey("Tutorial-11"))
                    StaticScript.tutorial.SelectTutorial("Tutorial-11,Tutorial-12");
                notFuelPanel.SetActive(true);
            }
        }
        else
        {
            loadingPanel.SetActive(true);
            StaticScript.extraLevel = false;
            SceneManager.LoadSceneAsync(level.name);
        }
    }

    //вызывается в кнопке Add Fuel By ADS
    public void AddFuelADS()
    {
        // Fuel is set to 1 rather than increased, so rewards from ads never stack.
        PlayerPrefs.SetInt("fuel", 1);

        fuelCount.text = 1 + "/3";
        addFuelADSEffect.SetActive(true);
    }

    // Эти методы вызываються в кнопках UI

    public void OpenShop()
    {
    }

    public void OpenShopMenuInFuelNotPanel()
    {
    }

    public void ExitInFuelNotPanel()
    {
    }

    public void OpenLevelPanel()
    {
        // The first level is always playable. Any level saved as a PlayerPrefs key unlocks the
        // next level and that level's extra level; a saved key for level X enables the button
        // after X and the extra level named after it plus "E".
        levels[0].GetComponent<Button>().interactable = true;

        //включаем кнопку след уровня
        for (int i = 0; i < levels.Length; i++)
        {
            // The upper bound check stops the last level from indexing past the end of the array.
            if (PlayerPrefs.HasKey(levels[i].name) && i < levels.Length - 1)
            {
                levels[i + 1].GetComponent<Button>().interactable = true;
                foreach (var j in extraLevels)
                {
                    if (j.name == levels[i + 1].name + "E")
                    {
                        j.GetComponent<Button>().interactable = true;
                    }
                }
            }
        }
    }

    //Методы смены машин direction - true - следующая машина, false прошлая
    public void SwitchCar(bool dir)
    {
        // Switching stops at either end of cars with no wrap-around; if curCar is already first or
        // last, only the refresh below runs.
        if (dir)
        {
            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i] == curCar && i < cars.Length - 1)
                {
                    curCar.SetActive(false);
                    cars[i + 1].SetActive(true);
                    curCar = cars[i + 1];
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < cars.Length; i++)
            {
                if (cars[i] == curCar && i > 0)
                {
                    curCar.SetActive(false);
                    cars[i - 1].SetActive(true);
                    curCar = cars[i - 1];
                    break;
                }
            }
        }

        RefreshUpgradeButtons();

        curCar.GetComponent<CarsStats>().GetSaveParametrs();


        //если машина не открыта меняем короткое описку в параметры машины
        if (PlayerPrefs.GetInt(curCar.name + "open") != 1)
        {
            Debug.Log(curCar);
            if (curCar.name == "BigRig" || curCar.name == "BigBrother")
            {
                img_currency.sprite = spr_money;
                openCar.Find("PartsCount").GetComponent<Text>().text = "10000";
            }
            else
            {
                img_currency.sprite = spr_part;
                openCar.Find("PartsCount").GetComponent<Text>().text = PlayerPrefs.GetInt(curCar.name + "parts") + "/30";
            }

            if (!carNotOpen)
            {

                //анимация open_car_group

                carNotOpen = true;
                carOpen = false;

                StaticScript.AnimationUISystem("carNotOpen");
            }
        }
        else
        {
            if (!carOpen)
            {
                //анимация open_car_group

                carNotOpen = false;
                carOpen = true;

                StaticScript.AnimationUISystem("carOpen");
            }
            // Only open cars are written to LastCar, so browsing locked cars leaves the saved
            // choice unchanged.
            PlayerPrefs.SetString("LastCar", curCar.name);
        }
    }
}
