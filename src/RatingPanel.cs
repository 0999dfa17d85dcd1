/*
 * Rating panel that shows the chosen number of stars and unlocks a reward, which pays out money
 * and closes the panel when claimed.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingPanel : MonoBehaviour {
    public Image[] stars;
    public Button reward;
    public Image moneyImage;
    public Text moneyCount;
    public Garage garage;

    /// <summary>
    /// Hides every star, then enables the first count of them, so a count above stars.Length
    /// throws. Any call also makes the reward button usable and raises the alpha of the money icon
    /// and text. A count above 3 also opens an external store page.
    /// </summary>
    public void SelectStars(int count) {
        foreach (var item in stars) {
            item.enabled = false;
        }

        for (int i = 0; i < count; i++) {
            stars[i].enabled = true;
        }

        reward.interactable = true;

        moneyImage.color = new Color(moneyImage.color.r, moneyImage.color.g, moneyImage.color.b, 100);
        moneyCount.color = new Color(moneyCount.color.r, moneyCount.color.g, moneyCount.color.b, 100);

        if (count > 3) Application.OpenURL("https://play.google.com/store/apps/details?id=com.CALDARIX.ZombieDriver");
    }

    public void EndRating() {
        // StaticScript.AddMoney doubles the 1000 when the X2Money key is saved, and the garage
        // refreshes its shown balance before the tutorial pair starts.
        StaticScript.AddMoney(1000);
        garage.RefreshMoney();
        GetComponent<AnimatorControllerForUi>().OpenClosed(false);

        StaticScript.tutorial.SelectTutorial("Tutorial-8,Tutorial-9");
    }
}
