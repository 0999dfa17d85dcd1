/*
 * Global state shared across scenes: the chosen car and its spawned copy, level info, the kill
 * counter, the active Tutorial, UI animation groups, and money kept in the PlayerPrefs key
 * "Money".
 */
using UnityEngine;

public class StaticScript : MonoBehaviour {
    public static GameObject curCar;
    public static GameObject curCarForLevel;
    public static string curLevelName = "";
    public static int killedZombies;
    public static bool extraLevel;
    public static string extraLevelCarName = "";
    public static Tutorial tutorial;
    public static int lastClaimedMoney;

    public static int ADSCounter;

    public static bool fetch = false;

    public static bool firstStart;
    public static bool firstStartADS;

    public static bool playGames;

    public static AnimationUiGroup[] animationUiGroup;

    /// <summary>
    /// Если последнюю игру было показано ADS true, если нет false
    /// </summary>
    public static bool lastGameADSActivete;

    public static string steamName;

    public static void AddMoney(int money) {
        // Doubling happens before saving, so with X2Money set, AddMoney(1000) adds 2000.
        // SpendMoney is never doubled.
        if (PlayerPrefs.HasKey("X2Money")) money *= 2;
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + money);
    }

    public static void SpendMoney(int money) {
        // The balance is not checked here, so spending more than is saved leaves a negative value.
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - money);
    }

    public static bool CheckMoney(int money) {
        if (PlayerPrefs.GetInt("Money") >= money) return true;
        return false;
    }

    public static void AnimationUISystem(string groupName)
    {
        // Only the first group with a matching name is activated, and no match does nothing.
        // animationUiGroup must be assigned before this call.
        for (int i = 0; i < animationUiGroup.Length; i++)
        {
            if (animationUiGroup[i].groupName == groupName)
            {
                animationUiGroup[i].Activate();
                return;
            }
        }
    }

}
