using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts a fresh game process: empty saves, the example's scenes, the Garage loaded.
public abstract class GameTest
{
    protected GameTest()
    {
        EngineHost.Reset();
        Debug.Errors.Clear();
        Random.InitState(1);
        StaticScript.firstStart = false;
        StaticScript.extraLevel = false;
        StaticScript.curLevelName = "";
        StaticScript.extraLevelCarName = "";
        StaticScript.killedZombies = 0;
        I2.Loc.LocalizationManager.CurrentLanguage = "English";
    }

    /// Launches the game; a later launch skips the loading panel and the tutorial level.
    protected static void Launch(bool later = true)
    {
        if (later)
        {
            PlayerPrefs.SetInt("TutorialStart", 1);
            PlayerPrefs.SetInt("Nautilus", 1);
            StaticScript.firstStart = true;
        }
        Host.Start();
    }

    protected static string Do(params string[] lines) => string.Join("\n", lines.Select(Host.Execute));

    protected static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().First();

    /// Runs commands that must all succeed.
    protected static void Ok(params string[] lines) => Assert.DoesNotContain("error", Do(lines));

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// The active object of that name, or null.
    protected static GameObject Obj(string name) => EngineHost.Live<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;
}
