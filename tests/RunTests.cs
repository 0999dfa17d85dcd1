/*
 * Plays whole runs from the menu and checks the finish panel, saved records, unlocks and money. P,
 * Tx, Sl and On find finish-panel children by name. Results lists the panel's fourteen texts in
 * the order the first test's expected array uses, with the four rewards in the middle. Tests seed
 * Random so each run plays out the same way. After each run they read PlayerPrefs to see what was
 * saved and paid.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    static GameManager G => Find<GameManager>();
    static Transform P => G.finishPanel;
    static string Tx(string n) => P.Find(n).GetComponent<Text>().text;
    static Slider Sl(string n) => P.Find(n).GetComponent<Slider>();
    static bool On(string n) => P.Find(n).gameObject.activeSelf;
    static int Money => PlayerPrefs.GetInt("Money");
    /// <summary>
    /// Indices 5 to 8 are the time, distance, kill and air-time rewards that are summed against the
    /// total.
    /// </summary>
    static readonly string[] Results = { "FinishText", "TimeResult", "DistanceResult", "KillZombiesResult", "AirTimeResult", "TimeReward", "DistanceReward",
        "KillZombiesReward", "AirTimeReward", "TotalRewardMoney", "TimeResultAdd", "DistanceResultAdd", "KillZombiesResultAdd", "AirTimeResultAdd" };

    [Fact]
    public void FinishShowsResultsUnlocksAndPays_GiveUpEndsDestroyed_TotalIsSumOfRewards()
    {
        Random.InitState(18);
        Launch();
        Ok("click Levels", "click Level-1", "key <Keyboard>/w 1", "wait 20");
        var g = G;
        int t = g.timer, d = (int)g.distance, k = g.killZombies, total = g.totalMoney;
        // Progress is 170 minus record, so a finished run should show more than 160.
        float a = g.airTime, prog = 170 - g.record;
        Assert.True(t > 10 && d > 150 && k > 0 && a > 0 && prog > 160 && P.gameObject.activeSelf, $"{t} {d} {k} {a} {prog}");
        // Rewards: $1 per second, half the distance, $10 per kill, $4 per air second; e.g. 15 s,
        // 170.6, 3 kills, 1.5 s give $15, $85, $30, $6.
        Assert.Equal(new[] { "FINISH", $"{t} Sec", $"{d} М", $"{k} Kill", $"{a} Sec", $"${t}", $"${(int)(g.distance / 2)}", $"${k * 10}", $"${(int)(a * 4)}",
            $"${total}", $"+{t}", $"+{d}", $"+{k}", $"+{a}" }, Results.Select(Tx));
        Assert.Equal("", g.endGameText.text);
        Assert.Equal(170f, Sl("MaxRecord").maxValue);
        Assert.Equal(prog, Sl("MaxRecord").value, 2);
        Assert.Equal(prog, Sl("CurRecord").value, 2);
        Assert.Equal(prog, PlayerPrefs.GetFloat("MaxRecordLevel-1"), 2);
        // A finished run marks Level-1 as 1 and saves all four results as its first records.
        Assert.Equal((1, t, g.distance, k, a), (PlayerPrefs.GetInt("Level-1"), PlayerPrefs.GetFloat("TimeLevel-1"), PlayerPrefs.GetFloat("DistanceLevel-1"),
            PlayerPrefs.GetInt("KillZombiesLevel-1"), PlayerPrefs.GetFloat("AirTimeLevel-1")));
        int shownSum = Results.Skip(5).Take(4).Sum(n => int.Parse(Tx(n).TrimStart('$')));
        Ok("click ToGarage");
        // Back in the garage the total has been paid into Money and shown.
        Assert.Equal(("Garage", total, $"{total}"), (Scene, Money, Find<Garage>().money.text));

        // Giving up from pause ends the run as destroyed.
        Ok("click Levels", "click Level-1", "wait 2", "click Pause", "click GiveUp");
        Assert.Equal("DESTROYED", G.endGameText.text);
        Ok("wait 5");
        // Once the panel opens, its title takes the end text and endGameText is cleared.
        Assert.Equal(("DESTROYED", "", true), (Tx("FinishText"), G.endGameText.text, P.gameObject.activeSelf));
        // The total shown (and paid) is the sum of the four rewards shown.
        Assert.Equal(shownSum, total);
    }

    [Fact]
    public void BonusRun_CountdownPartsForBonusCarEachCatchSaved_TimeOutEnds()
    {
        Random.InitState(2);
        // Level-1 is marked finished and 12 Buggy parts saved before launch, so the bonus level
        // can open.
        PlayerPrefs.SetInt("Level-1", 1);
        PlayerPrefs.SetInt("Buggyparts", 12);
        Launch();
        Ok("click Levels", "click Level-2E", "wait 1.05");
        var g = G;
        // The bonus entry loads the Level-2 scene with a countdown of 29 after 1.05 waited units
        // and no parts yet.
        Assert.Equal(("Level-2", "29", "0"), (Scene, g.extraLevelTimer.text, g.extraLevelPartsCount.text));
        Assert.True(g.extraLevelTimer.gameObject.activeSelf && g.extraLevelPartsCount.gameObject.activeSelf);
        Assert.False(g.finishPos.gameObject.activeInHierarchy || g.distanceRealTime.gameObject.activeSelf);
        var slots = Enumerable.Range(0, 8).Select(i => g.extraLevelPartsPos.GetChild(i).position).ToList();
        var parts = EngineHost.Live<PartCatcher>();
        // Five catchers stand on five different slots out of eight.
        Assert.Equal((5, 5), (parts.Count, parts.Select(p => slots.IndexOf(p.transform.position)).Where(i => i >= 0).Distinct().Count()));
        // Each catcher shows only the Buggy model.
        Assert.All(parts, p => Assert.Equal("Buggy", string.Join(",", Enumerable.Range(0, p.cars.childCount).Select(p.cars.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name))));
        Ok("key <Keyboard>/w 1", "wait 5");
        int n = g.totalParts;
        Assert.True(n is > 0 and < 5, $"{n}");
        // Every catch is saved at once: 12 plus the parts caught so far.
        Assert.Equal(($"{n}", 12 + n), (g.extraLevelPartsCount.text, PlayerPrefs.GetInt("Buggyparts")));
        Ok("wait 24.2");
        // When the time runs out all five parts are caught and saved (12 + 5 = 17), and no
        // catchers remain.
        Assert.Equal(("TIME IS UP", "5", 17, 0), (g.endGameText.text, g.extraLevelPartsCount.text, PlayerPrefs.GetInt("Buggyparts"), EngineHost.Live<PartCatcher>().Count));
        Ok("wait 4.5");
        Assert.Equal(("TIME IS UP", "30 Sec", "5"), (Tx("FinishText"), Tx("TimeResult"), Tx("PartsCount")));
        Assert.True(On("PartsCount") && !On("MaxRecord") && !On("CurRecord"));
        // Parts go only to the bonus car.
        Assert.Equal(0, PlayerPrefs.GetInt("Nautilusparts"));
    }

    [Fact]
    public void Rules_FuelOutThenGiveUpWithin3s_PanelStillFillsWithFuelTextsAndTotal()
    {
        Random.InitState(8);
        Launch();
        Ok("click Levels", "click Level-1", "key <Keyboard>/w 1", "wait 6");
        // A tiny fuel value forces the fuel-out end within 0.2 units.
        StaticScript.curCarForLevel.GetComponent<CarsStats>().fuel = 0.05f;
        Ok("wait 0.2");
        Assert.Equal("OUT OF FUEL", G.endGameText.text);
        Ok("wait 1", "click Pause", "click GiveUp");
        // Giving up after fuel-out keeps the fuel-out message instead of the destroyed one.
        Assert.Equal("OUT OF FUEL", G.endGameText.text);
        Ok("wait 5");
        var g = G;
        Assert.True(g.totalMoney > 0);
        Assert.Equal(("OUT OF FUEL", "", $"{g.timer} Sec", $"${g.totalMoney}", $"{g.airTime} Sec"),
            (Tx("FinishText"), g.endGameText.text, Tx("TimeResult"), Tx("TotalRewardMoney"), Tx("AirTimeResult")));
        Assert.True(PlayerPrefs.HasKey("AirTimeLevel-1"));
    }

    [Fact]
    public void Rules_Records_BeatenShowsGainAndSaves_UnbeatenHidesGain_NoneSeeds_OnDrownedRun()
    {
        Random.InitState(11);
        // Saved records before the run: time 3, distance 500, max progress 150.
        PlayerPrefs.SetFloat("TimeLevel-1", 3);
        PlayerPrefs.SetFloat("DistanceLevel-1", 500);
        PlayerPrefs.SetFloat("MaxRecordLevel-1", 150);
        Launch();
        Ok("click Levels", "click Level-1", "key <Keyboard>/w 1", "wait 6", "key <Keyboard>/a 1", "wait 0.3", "key <Keyboard>/a 0", "wait 2");
        Assert.Equal("DROWNED", G.endGameText.text);
        Ok("wait 5");
        var g = G;
        int t = g.timer, k = g.killZombies;
        Assert.True(t > 3 && g.distance < 500 && k > 0 && g.airTime == 0, $"{t} {g.distance} {k} {g.airTime}");
        // A beaten record shows its gain (time t - 3); kills, with nothing saved before, show the
        // whole count.
        Assert.Equal(("DROWNED", $"+{t - 3}", $"+{k}"), (Tx("FinishText"), Tx("TimeResultAdd"), Tx("KillZombiesResultAdd")));
        // Unbeaten distance and zero air time hide their gain fields.
        Assert.True(On("TimeResultAdd") && !On("DistanceResultAdd") && On("KillZombiesResultAdd") && !On("AirTimeResultAdd"));
        // Beaten records are saved, unbeaten distance stays 500, air time is written as 0, and max
        // progress stays 150.
        Assert.Equal((t, 500f, k, true, 0f, 150f), (PlayerPrefs.GetFloat("TimeLevel-1"), PlayerPrefs.GetFloat("DistanceLevel-1"), PlayerPrefs.GetInt("KillZombiesLevel-1"),
            PlayerPrefs.HasKey("AirTimeLevel-1"), PlayerPrefs.GetFloat("AirTimeLevel-1"), PlayerPrefs.GetFloat("MaxRecordLevel-1")));
        Assert.Equal(150f, Sl("CurRecord").value);
        Assert.Equal(170 - g.record, Sl("MaxRecord").value, 2);
        // A drowned run does not mark the level finished.
        Assert.False(PlayerPrefs.HasKey("Level-1"));
    }

    [Fact]
    public void Rules_HpCutForLevelsPastCarForLevel()
    {
        Random.InitState(12);
        Launch();
        Ok("click Levels", "click Level-1");
        var s = StaticScript.curCarForLevel.GetComponent<CarsStats>();
        Assert.Equal((3, 100), (s.carForLevel, s.hP));
        // This car's carForLevel is 3: hP stays 100 up to Level-3 and is cut past it (73, 31, 30),
        // while the E level keeps 100.
        foreach (var (level, hp) in new[] { ("Level-3", 100), ("Level-5", 73), ("Level-10", 31), ("Level-11", 30), ("Level-11E", 100) })
        {
            StaticScript.curLevelName = level;
            s.GetSaveParametrs();
            Assert.Equal((level, hp), (level, s.hP));
        }
    }

    [Fact]
    public void Rules_FirstRunSeedsStartCarGives1000AndReturnsToGarageWithoutResults()
    {
        Random.InitState(9);
        // Without the later flag the launch takes the first-run path straight into Level-9 with
        // Nautilus at Weapons 3.
        Launch(later: false);
        Ok("wait 4");
        Assert.Equal(("Level-9", 3), (Scene, PlayerPrefs.GetInt("NautilusWeapons")));
        Ok("key <Keyboard>/w 1", "wait 2", "click Pause", "click GiveUp", "wait 2.9");
        // After giving up, the first run shows no results panel.
        Assert.Equal(("Level-9", "DESTROYED", false), (Scene, G.endGameText.text, P.gameObject.activeSelf));
        Ok("wait 0.2");
        // About three units after giving up it returns to the garage with 1000 money and Nautilus
        // unlocked.
        Assert.Equal(("Garage", 1000, "1000", 1), (Scene, Money, Find<Garage>().money.text, PlayerPrefs.GetInt("Nautilus")));
        Assert.All(new[] { "Wheels", "Weapons", "Armor", "Fuel", "Transmission", "Engine", "wheelBreakTorqueLevel", "Turbo" },
            u => Assert.Equal(0, PlayerPrefs.GetInt("Nautilus" + u)));
        // The first run saves no records and no finish mark for Level-9.
        Assert.False(PlayerPrefs.HasKey("TimeLevel-9") || PlayerPrefs.HasKey("Level-9"));
    }
}
