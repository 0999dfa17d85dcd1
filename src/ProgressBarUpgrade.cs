/*
 * Drives a row of upgrade indicators in which each indicator's first child is its filled mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarUpgrade : MonoBehaviour {
    public GameObject[] allIndicator;
    public int curLevel;

    /// <summary>
    /// Clears every mark, then fills the first level marks. For example, level 3 on five indicators
    /// fills indices 0 to 2, and a level above allIndicator.Length throws.
    /// </summary>
    public void SetLevel(int level) {
        curLevel = level;
        for (int i = 0; i < allIndicator.Length; i++) {
            allIndicator[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        for (int i = 0; i < level; i++) {
            allIndicator[i].transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows only the first length indicators and leaves all marks cleared, so SetLevel must be
    /// called afterwards to fill any.
    /// </summary>
    public void SetIndicatorsLength(int length) {
        for (int i = 0; i < allIndicator.Length; i++) {
            allIndicator[i].SetActive(false);
            allIndicator[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        for (int i = 0; i < length; i++) {
            allIndicator[i].SetActive(true);
        }
    }
}
