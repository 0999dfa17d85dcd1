/*
 * Tests of the Garage scene that drive the game through the GameTest helpers. Each test seeds
 * PlayerPrefs, launches, and then sends text commands such as "click X", "wait N" or "slide X v".
 * It then asserts on scene objects, saved prefs, the Steam achievement stub and the purchase
 * types. Some steps call Shop, Settings or CarColor methods directly instead of clicking.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using I2.Loc;

public class GarageTests : GameTest
{
    /// <summary>
    /// Looks up the Garage on every call, so after a scene reload it returns the new instance; the
    /// settings test relies on this with Assert.NotSame.
    /// </summary>
    static Garage G => Find<Garage>();
    static int Pref(string k) => PlayerPrefs.GetInt(k);
    static string Txt(Transform t, string path) => t.Find(path).GetComponent<Text>().text;
    static Button Btn(Transform t, string path) => t.Find(path).GetComponent<Button>();
    /// <summary>
    /// Null while the tutorial panel is hidden; otherwise the text currently shown, which tests
    /// compare with a localized key.
    /// </summary>
    static string Tut => Find<Tutorial>().tutorialPanel.activeSelf ? Find<Tutorial>().tutorialText.text : null;

    /// <summary>
    /// CurData is stamped with today's day so the seeded fuel survives; a different day refills
    /// fuel to 3/3, as the fuel rule test shows.
    /// </summary>
    static void Prefs(params (string k, int v)[] p)
    {
        foreach (var (k, v) in p)
            PlayerPrefs.SetInt(k, v);
        PlayerPrefs.SetInt("CurData", DateTime.Now.Day);
    }

    /// <summary>
    /// Reloads the Garage and runs EngineHost.Frame before the caller reads the rebuilt scene.
    /// </summary>
    static void Back()
    {
        SceneManager.LoadScene("Garage");
        EngineHost.Frame();
    }

    /// <summary>
    /// Returns the mixer's exposed parameter in decibels; the tests expect 0 to give -80, 0.25 to
    /// give -30, 0.5 to give -20 and 0.75 to give -10.
    /// </summary>
    static float Db(string key)
    {
        Find<Settings>().audioMixer.audioMixer.GetFloat(key, out var v);
        return v;
    }

    [Fact]
    public void FirstLaunchGoesToTutorialLevel_LaterLaunchShowsGarage()
    {
        // later: false leaves TutorialStart unset, so the loading panel shows and the game goes to
        // the tutorial level.
        Launch(later: false);
        // Every car prefab gets each upgrade key created at level 0 on the first launch.
        foreach (var car in G.allCarsPrefabs)
            foreach (var key in new[] { "Wheels", "Weapons", "Armor", "Fuel", "Transmission", "Engine", "wheelBreakTorqueLevel", "Turbo" })
                Assert.True(PlayerPrefs.HasKey(car.name + key) && PlayerPrefs.GetInt(car.name + key) == 0, car.name + key);
        Assert.True(G.loadingPanel.activeSelf);
        Assert.False(Find<LoadingPanel>().canvas.GetComponent<Canvas>().enabled);
        Ok("wait 4");
        Assert.Equal("Level-9", Scene);
        var s = Find<PlayerSpawner>().curCar.GetComponent<CarsStats>();
        Assert.Equal("Nautilus(Clone)", s.name);
        // The tutorial car is given fixed levels: weapons 3, armor 3, engine 5 and turbo 5.
        Assert.Equal((3, 3, 5, 5), (Pref("NautilusWeapons"), Pref("NautilusArmor"), Pref("NautilusEngine"), Pref("NautilusTurbo")));
        // The live stats must equal the index-5 entries of each level table, matching the level-5
        // engine and turbo.
        Assert.Equal((s.fuelLevels[5], s.turboTimeLevels[5], s.wheelTorqueLevels[5], s.wheelSpeedLevels[5]), (s.fuel, s.turboTime, s.wheelTorque, s.wheelSpeed));
        Assert.All(s.weaponObj, w => Assert.True(w.activeSelf));
        Back();
        Assert.True(!G.loadingPanel.activeSelf && Find<LoadingPanel>().canvas.GetComponent<Canvas>().enabled);
        Assert.Equal(LocalizationManager.GetTranslation("Tutorial-1"), Tut);

        // The prefs from the first launch are still present, so this later:false launch ends in
        // the Garage. Fuel 2 reads "2/3", and LastCar selects BigRig.
        Prefs(("Money", 1500), ("fuel", 2), ("BigRigopen", 1));
        PlayerPrefs.SetString("LastCar", "BigRig");
        StaticScript.firstStart = false;
        Launch(later: false);
        Ok("wait 4");
        Assert.Equal("Garage", Scene);
        Assert.False(G.loadingPanel.activeSelf);
        Assert.True(Find<LoadingPanel>().canvas.GetComponent<Canvas>().enabled);
        Assert.Equal(("1500", "2/3", "BigRig"), (G.money.text, G.fuelCount.text, G.curCar.name));
        Assert.True(G.curCar.activeSelf && !G.cars[0].activeSelf);
        Assert.Equal("400", Txt(G.upgradeButtons, "Engine/Price"));
    }

    /// <summary>
    /// The cars cycle Nautilus, BigRig, Buggy. A locked car shows its price in money or in parts
    /// instead of the upgrade buttons.
    /// </summary>
    [Fact]
    public void BrowseCars_LockedPriceOrParts_LastUnlockedCarRemembered()
    {
        Prefs(("Buggyparts", 12));
        Launch();
        Ok("click NextCar", "wait 1");
        Assert.Equal("BigRig", G.curCar.name);
        Assert.Equal(("10000", "money"), (Txt(G.openCar, "PartsCount"), G.img_currency.sprite.name));
        Assert.True(G.openCar.gameObject.activeSelf && !G.upgradeButtons.gameObject.activeSelf);
        Ok("click NextCar");
        Assert.Equal(("Buggy", "12/30", "part"), (G.curCar.name, Txt(G.openCar, "PartsCount"), G.img_currency.sprite.name));
        Ok("click PreviousCar", "click PreviousCar", "wait 1");
        Assert.Equal("Nautilus", G.curCar.name);
        Assert.True(!G.openCar.gameObject.activeSelf && G.upgradeButtons.gameObject.activeSelf);
        // With BigRig unlocked, moving on to the locked Buggy leaves LastCar at BigRig, so only
        // unlocked cars are remembered.
        PlayerPrefs.SetInt("BigRigopen", 1);
        Ok("click NextCar", "click NextCar");
        Assert.Equal("BigRig", PlayerPrefs.GetString("LastCar"));
        Launch();
        Assert.Equal("BigRig", G.curCar.name);
        Assert.True(G.curCar.activeSelf && !G.cars[0].activeSelf && !G.cars[2].activeSelf);
    }

    [Fact]
    public void UnlockBigRigForMoneyAndBuggyByParts()
    {
        Prefs(("Money", 10000), ("Buggyparts", 30));
        Launch();
        SteamUserStats.GetAchievement("BigRig", out var before);
        Assert.False(before);
        Ok("click NextCar", "wait 1");
        // While a locked car is shown, the Levels command reports an error.
        Assert.Contains("error", Do("click Levels"));
        Ok("click OpenCar", "wait 1", "click Levels");
        // Unlocking spends the full 10000, leaving 0. It sets BigRigopen and LastOpenedCar and
        // stores the Steam achievement.
        Assert.Equal(("0", 0, 1, "BigRig"), (G.money.text, Pref("Money"), Pref("BigRigopen"), PlayerPrefs.GetString("LastOpenedCar")));
        Assert.True(SteamUserStats.GetAchievement("BigRig", out var got) && got);
        Assert.True(G.upgradeButtons.gameObject.activeSelf && !G.openCar.gameObject.activeSelf);
        Ok("click NextCar", "click OpenCar");
        // Unlocking by parts keeps the 30 parts; they are not consumed.
        Assert.Equal((1, 30, "Buggy"), (Pref("Buggyopen"), Pref("Buggyparts"), PlayerPrefs.GetString("LastOpenedCar")));
        Assert.True(SteamUserStats.GetAchievement("Buggy", out got) && got);
    }

    [Fact]
    public void UpgradePanel_BuyRaisesLevelAndStats_Max_NoMoney_CloseAnimatesOnce()
    {
        Prefs(("Money", 1300), ("NautilusEngine", 4), ("NautilusWheels", 5));
        Launch();
        var up = G.upgradePanel;
        var bar = up.Find("Progress").GetComponent<ProgressBarUpgrade>();
        var s = G.curCar.GetComponent<CarsStats>();
        // The wheels level picks which wheel model is visible: level 5 shows only wheelsObj[5].
        Assert.Equal(new[] { 5 }, Enumerable.Range(0, s.wheelsObj.Length).Where(i => s.wheelsObj[i].activeSelf));
        // Buying the Turbo costs 200: 1300 - 200 - 1000 for the engine leaves the 100 asserted
        // below.
        Ok("click Turbo", "click By", "click Engine");
        Assert.Equal(("Engine", "Engine torque", "1000", 4), (Txt(up, "Name"), Txt(up, "Description"), Txt(up, "Price"), bar.curLevel));
        Ok("click By");
        // Engine goes from 4 to 5, its maximum, so the panel shows "MAX", the button shows "Max"
        // and By is disabled.
        Assert.Equal(("100", 5, 5, s.wheelTorqueLevels[5]), (G.money.text, Pref("NautilusEngine"), bar.curLevel, s.wheelTorque));
        Assert.Equal(("MAX", "Max"), (Txt(up, "Price"), Txt(G.upgradeButtons, "Engine/Price")));
        Assert.False(Btn(up, "By").interactable);
        Ok("click Transmission");
        // Transmission costs 200 but only 100 is left, so By stays disabled and the price is red.
        Assert.Equal("200", Txt(up, "Price"));
        Assert.False(Btn(up, "By").interactable);
        Assert.Equal(Color.red, up.Find("Price").GetComponent<Text>().color);
        var exhaust = s.turboObj.transform.GetChild(0);
        // The exhaust's local position is compared, so the car's rotation does not affect the
        // distance.
        var at = exhaust.localPosition;
        // The parts move out and back along their own direction on the car, however the car is turned.
        s.transform.rotation = Quaternion.Euler(0, 150, 0);
        // Closing the panel after the Turbo purchase sets NautilusTurboParts and moves the exhaust
        // 1 unit out; after a second it is back.
        Ok("click CloseUpgrade");
        Assert.Equal(1, Pref("NautilusTurboParts"));
        Assert.Equal(1, Vector3.Distance(at, exhaust.localPosition), 3);
        Ok("wait 1");
        Assert.Equal(0, Vector3.Distance(at, exhaust.localPosition), 3);
        // Closing again without a purchase does not move the exhaust.
        Ok("click Transmission", "click CloseUpgrade");
        Assert.Equal(0, Vector3.Distance(at, exhaust.localPosition), 3);
    }

    [Fact]
    public void PaintPreviewBuyAndRevert()
    {
        Prefs(("Money", 1000));
        Launch();
        var body = G.curCar.transform.Find("Body").GetComponent<MeshRenderer>();
        var by = Find<ColorMenu>().ByButton;
        // ColorNext only previews Blue. ColorExit without buying restores the saved Red.
        Ok("click Paint", "click ColorNext");
        Assert.Equal("NautilusBlue", body.sharedMaterial.name);
        Assert.True(by.activeSelf && by.GetComponent<Button>().interactable);
        Ok("click ColorExit");
        Assert.Equal("NautilusRed", body.sharedMaterial.name);
        Ok("click Paint", "click ColorNext", "click ByColor");
        // Buying spends the 1000, saves Blue under Nautilusmaterial and hides the By button.
        Assert.Equal(("0", "NautilusBlue", "NautilusBlue"), (G.money.text, PlayerPrefs.GetString("Nautilusmaterial"), body.sharedMaterial.name));
        Assert.False(by.activeSelf);
        Ok("click ColorPrevious");
        Assert.Equal("NautilusRed", body.sharedMaterial.name);
        // Previewing Red again shows By, but it is disabled because money is 0. Exiting restores
        // the bought Blue.
        Assert.True(by.activeSelf && !by.GetComponent<Button>().interactable);
        Ok("click ColorExit");
        Assert.Equal("NautilusBlue", body.sharedMaterial.name);
    }

    [Fact]
    public void LevelsUnlock_NormalLevelLoads_BonusWithoutFuelShowsNoFuel_AdGivesOne()
    {
        Prefs(("Money", 0), ("fuel", 0), ("Level-1", 1), ("Level-2", 1), ("Level-3", 1));
        Launch();
        Ok("click Levels");
        // With Level-1 to Level-3 passed, the first four entries are enabled, and of the rest only
        // the last.
        Assert.Equal("1111000001", string.Concat(G.levels.Concat(G.extraLevels).Select(l => l.GetComponent<Button>().interactable ? 1 : 0)));
        // A bonus level with 0 fuel stays in the Garage. It shows the no-fuel panel and tutorial
        // step 11 instead of loading.
        Ok("click Level-2E");
        Assert.Equal("Garage", Scene);
        Assert.True(G.notFuelPanel.activeSelf);
        Assert.False(G.loadingPanel.activeSelf);
        Assert.Equal(LocalizationManager.GetTranslation("Tutorial-11"), Tut);
        Ok("click FuelAd");
        Assert.Equal((1, "1/3"), (Pref("fuel"), G.fuelCount.text));
        // A normal level spends no fuel; the 1 granted by the ad is still there afterwards.
        Ok("click Level-4", "wait 0.02");
        Assert.Equal(("Level-4", "Level-4", false), (Scene, StaticScript.curLevelName, StaticScript.extraLevel));
        Assert.Same(Example.Cars.Prefabs()[0], StaticScript.curCar);
        Assert.Equal(1, Pref("fuel"));
        var hp = StaticScript.curCarForLevel.GetComponent<CarsStats>();
        Assert.Equal((81, 100), (hp.hP, hp.hPLevels[0]));
    }

    [Fact]
    public void ShopPricesPendingPanelAndGrantsOnlyOnReportedPurchase()
    {
        Prefs(("Money", 0));
        PlayerPrefs.SetString("LastOpenedCar", "BigRig");
        Launch();
        var shop = Find<Shop>();
        Assert.Equal(new[] { "+10000", "+20000", "+30000", "+80000" }, shop.purcaseButtonReward.Select(t => t.text));
        // A pending purchase keeps its panel up through 59 seconds, and it is gone 1.1 seconds
        // later.
        Ok("click ShopOpen", "click Pack1", "wait 59");
        Assert.True(shop.pendingPurcasePanel.activeSelf);
        Ok("wait 1.1");
        Assert.False(shop.pendingPurcasePanel.activeSelf);
        Ok("click Pack4", "click X2Money", "click FuelForever");
        Assert.True(shop.pendingPurcasePanel.activeSelf);
        // A purchase report for money4 closes the pending panel but grants neither money nor the
        // X2Money or InfiniteFuel keys.
        shop.Purchase(new Product(new ProductDefinition("money4")));
        Assert.False(shop.pendingPurcasePanel.activeSelf);
        Assert.Equal(0, Pref("Money"));
        Assert.False(PlayerPrefs.HasKey("X2Money") || PlayerPrefs.HasKey("InfiniteFuel"));

        // Pack 2 grants 20000 and shows the reward effect with its "2" child active.
        shop.PurcaseMoney(2);
        Assert.Equal(("20000", "+20000"), (G.money.text, Txt(shop.AddMoneyEffect, "Reward")));
        Assert.True(shop.AddMoneyEffect.Find("2").gameObject.activeSelf);
        // Restoring moneyx2 and fuel11 sets X2Money and InfiniteFuel, so the next pack 1 adds
        // 20000, doubled from 10000, bringing money to 40000.
        shop.RestorePurcase(new Product(new ProductDefinition("moneyx2")));
        shop.RestorePurcase(new Product(new ProductDefinition("fuel11")));
        Ok("wait 1");
        shop.PurcaseMoney(1);
        Assert.Equal("40000", G.money.text);
        Assert.True(PlayerPrefs.HasKey("X2Money") && PlayerPrefs.HasKey("InfiniteFuel"));
        // Both bought offers are hidden, and the fuel counter gives way to the infinite-fuel
        // indicator.
        Assert.False(shop.x2Money.activeSelf || shop.fuel.activeSelf || G.fuelCount.gameObject.activeSelf);
        Assert.True(G.InfiniteFuel.gameObject.activeSelf);
    }

    [Fact]
    public void Settings_QualityVolumeLanguageFrameRateDeleteReloadMenuExit()
    {
        Launch();
        var st = Find<Settings>();
        var g = G;
        // Low quality selects the PostLow profile and quality level 0, and turns off toggles[2].
        Ok("click SettingsOpen", "click QualityLow", "slide MusicVolume 0.25", "slide EffectsVolume 0.75", "click Russian", "slide FPS 60");
        Assert.Equal(("PostLow", 0, false), (st.GetComponent<Volume>().sharedProfile.name, QualitySettings.GetQualityLevel(), st.toggles[2].isOn));
        Assert.Equal((-30f, -10f, 0.25f), (Db("Music"), Db("Other"), PlayerPrefs.GetFloat("Music")));
        Assert.Equal(("Russian", 60), (LocalizationManager.CurrentLanguage, Application.targetFrameRate));
        // DeleteSaves removes the saved keys. After ReloadRace the Garage is a new instance, back
        // at PostHigh with quality pref 2.
        Ok("click DeleteSaves");
        Assert.False(PlayerPrefs.HasKey("quality") || PlayerPrefs.HasKey("Money"));
        Ok("click ReloadRace");
        Assert.NotSame(g, G);
        Assert.Equal(("Garage", "PostHigh", 2), (Scene, Find<Settings>().GetComponent<Volume>().sharedProfile.name, Pref("quality")));
        g = G;
        Ok("click Levels", "click Level-1");
        Assert.Equal("Level-1", Scene);
        // Returning to the main menu from a level loads a fresh Garage.
        Ok("click Pause", "click MainMenu");
        Assert.Equal("Garage", Scene);
        Assert.NotSame(g, G);
        Assert.False(EngineHost.QuitRequested);
        Ok("click SettingsOpen", "click Exit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void RatingStarsStorePageAndReward()
    {
        Launch();
        var r = G.ratingPanel;
        int urls = Application.OpenedURLs.Count;
        // Three stars enable the reward but open no page; four stars open the store page once.
        Ok("click Rate", "click Star3");
        Assert.Equal(new[] { true, true, true, false, false }, r.stars.Select(s => s.enabled));
        Assert.True(r.reward.interactable);
        Assert.Equal(urls, Application.OpenedURLs.Count);
        Ok("click Star4");
        Assert.Equal(urls + 1, Application.OpenedURLs.Count);
        Assert.Contains("play.google.com", Application.OpenedURLs.Last());
        // The reward adds 1000 to money and advances the tutorial to step 8.
        Ok("click RateReward");
        Assert.Equal(("1000", 1000), (G.money.text, Pref("Money")));
        Assert.Equal(LocalizationManager.GetTranslation("Tutorial-8"), Tut);
    }

    [Fact]
    public void TutorialShowsOnceAndNextStepsThrough()
    {
        // With Tutorial-4 already set, Next goes from step 1 to step 5. The next Next closes the
        // tutorial, and it does not return on relaunch.
        Prefs(("Tutorial-4", 1));
        Launch();
        Assert.Equal(LocalizationManager.GetTranslation("Tutorial-1"), Tut);
        Ok("click TutorialNext");
        Assert.Equal(LocalizationManager.GetTranslation("Tutorial-5"), Tut);
        Ok("click TutorialNext");
        Assert.Null(Tut);
        Launch();
        Assert.Null(Tut);
    }

    [Fact]
    public void Rule_BonusStartsSpendFuel_AdAllowsOne_NewDayRefills_InfiniteFuel()
    {
        Prefs(("Level-1", 1));
        Launch();
        // Each bonus start spends one fuel, 3/3 down to 0/3, and runs on the Buggy.
        for (int i = 3; i > 0; i--)
        {
            Assert.Equal(i + "/3", G.fuelCount.text);
            Ok("click Levels", "click Level-2E");
            Assert.Equal(("Level-2", true, "Buggy"), (Scene, StaticScript.extraLevel, StaticScript.extraLevelCarName));
            Back();
        }
        Assert.Equal("0/3", G.fuelCount.text);
        Ok("click Levels", "click Level-2E");
        Assert.Equal("Garage", Scene);
        Assert.True(G.notFuelPanel.activeSelf);
        // The ad allows one more bonus start without raising the count above 0/3.
        Ok("click FuelAd", "click Level-2E");
        Assert.Equal("Level-2", Scene);
        Back();
        Assert.Equal("0/3", G.fuelCount.text);
        // Day d % 28 + 1 always differs from d for days 1 to 31: 5 gives 6 and 28 gives 1. So the
        // next Garage load counts as a new day and refills to 3/3.
        PlayerPrefs.SetInt("CurData", DateTime.Now.Day % 28 + 1);
        Back();
        Assert.Equal("3/3", G.fuelCount.text);
        PlayerPrefs.SetInt("fuel", 0);
        Back();
        // With infinite fuel a bonus level starts even at 0 fuel.
        Find<Shop>().InfiniteFuel();
        Ok("click Levels", "click Level-2E");
        Assert.Equal(("Level-2", true), (Scene, StaticScript.extraLevel));
    }

    [Fact]
    public void Rule_UpgradeNameTranslated_LanguageButtons()
    {
        Launch();
        Ok("click wheelBreakTorqueLevel");
        Assert.Equal("Brakes", Txt(G.upgradePanel, "Name"));
        Ok("click SettingsOpen", "click Russian", "click wheelBreakTorqueLevel");
        Assert.Equal("Тормоза", Txt(G.upgradePanel, "Name"));
        // Clicking Deutsch here leaves the language Russian, so the name stays translated.
        Ok("click Deutsch", "click wheelBreakTorqueLevel");
        Assert.Equal("Russian", LocalizationManager.CurrentLanguage);
        Assert.Equal("Тормоза", Txt(G.upgradePanel, "Name"));
    }

    [Fact]
    public void Rule_UpgradePriceByLevelAndMax()
    {
        // Money 600 against the levels set here: the Wheels level 0 price is 200, Weapons 2 is
        // 600, Armor 1 is 666, Fuel 3 is 800, Transmission 4 is 1000, and Engine 5 is at Max.
        Prefs(("Money", 600), ("NautilusWeapons", 2), ("NautilusArmor", 1), ("NautilusFuel", 3), ("NautilusTransmission", 4), ("NautilusEngine", 5), ("BigRigFuel", 3));
        Launch();
        var u = G.upgradeButtons;
        string[] keys = { "Wheels", "Weapons", "Armor", "Fuel", "Transmission", "Engine" };
        Assert.Equal(new[] { "200", "600", "666", "800", "1000", "Max" }, keys.Select(k => Txt(u, k + "/Price")));
        // A price is white only when money covers it, so 600 against a price of 600 is still
        // white.
        Assert.Equal(new[] { true, true, false, false, false }, keys.Take(5).Select(k => u.Find(k + "/Price").GetComponent<Text>().color == Color.white));
        Ok("click Engine");
        Assert.Equal("MAX", Txt(G.upgradePanel, "Price"));
        Ok("click NextCar");
        // BigRig's prices are double Nautilus's at the same level: Wheels 0 costs 400 and Fuel 3
        // costs 1600.
        Assert.Equal(("400", "1600"), (Txt(u, "Wheels/Price"), Txt(u, "Fuel/Price")));
    }

    [Fact]
    public void Rule_UnlockNeedsFullMoneyOrParts()
    {
        // 9999 of 10000 money and 29 of 30 parts are each one short, so nothing unlocks and
        // nothing is spent.
        Prefs(("Money", 9999), ("Buggyparts", 29));
        Launch();
        Ok("click NextCar", "click OpenCar");
        Assert.Equal((0, 9999, "9999"), (Pref("BigRigopen"), Pref("Money"), G.money.text));
        Ok("click NextCar", "click OpenCar");
        Assert.Equal((0, "29/30"), (Pref("Buggyopen"), Txt(G.openCar, "PartsCount")));
        Assert.False(PlayerPrefs.HasKey("LastOpenedCar"));
    }

    [Fact]
    public void Rule_ColourWrapsAtBothEnds()
    {
        Launch();
        var c = G.curCar.GetComponent<CarColor>();
        // From Red, going back wraps to the last colour, Black, and going forward wraps to Red.
        Assert.Equal("NautilusBlack", c.SwitchMaterial(false));
        Assert.Equal("NautilusRed", c.SwitchMaterial(true));
    }

    [Fact]
    public void Rule_QualityToProfileAndVolumeToDb()
    {
        Launch();
        var s = Find<Settings>();
        var v = s.GetComponent<Volume>();
        Assert.Equal(("PostHigh", 2), (v.sharedProfile.name, QualitySettings.GetQualityLevel()));
        // SetSettings(1) selects PostLow and saves volume 0; SetSettings(2) selects PostHigh and
        // saves volume 1, while the launch default is quality level 2.
        s.SetSettings(1);
        Assert.Equal(("PostLow", 0), (v.sharedProfile.name, Pref("volume")));
        s.SetSettings(2);
        Assert.Equal(("PostHigh", 1), (v.sharedProfile.name, Pref("volume")));
        foreach (var (vol, db) in new[] { (0f, -80f), (0.5f, -20f) })
        {
            s.SetMusicVolume(vol);
            s.SetOtherVolume(vol);
            Assert.Equal((db, db), (Db("Music"), Db("Other")));
        }
    }
}
