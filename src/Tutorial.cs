/*
 * Shows a sequence of localized tutorial pages, each sequence running once per save.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public GameObject tutorialPanel;
    public Text tutorialText;

    string[] tutorials;

    int curStage;

    public void Awake()
    {
        // Registering in Awake sets StaticScript.tutorial before Start methods in the same scene
        // run.
        StaticScript.tutorial = this;
    }

    public void SelectTutorial(string name)
    {

        // Only the first key in the comma list is saved, so the whole sequence is skipped once it
        // has shown. "Tutorial-8,Tutorial-9" marks only Tutorial-8.
        tutorials = name.Split(',');

        if (!PlayerPrefs.HasKey(tutorials[0]))
        {
            PlayerPrefs.SetInt(tutorials[0], 1);
            tutorialPanel.SetActive(true);
            tutorialText.text = I2.Loc.LocalizationManager.GetTranslation(tutorials[0]);
            curStage = 0;
        }
    }
    public void Next()
    {
        // Advances while pages remain and hides the panel after the last page.
        if (tutorials.Length - 1 != curStage)
        {
            curStage += 1;
            tutorialText.text = I2.Loc.LocalizationManager.GetTranslation(tutorials[curStage]);
        }
        else tutorialPanel.SetActive(false);
    }
}
