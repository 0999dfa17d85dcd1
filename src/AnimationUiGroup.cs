/*
 * Shows a group of UI animators: Activate turns each one on and opens or closes it by the
 * activeState flag at the same index.
 */
using UnityEngine;

public class AnimationUiGroup : MonoBehaviour
{
	public string groupName;
    public AnimatorControllerForUi[] animatorControllersForUi;
    public bool[] activeState;
    public int count;


    public void Activate()
    {
        for (int a = 0; a < animatorControllersForUi.Length; a++)
        {
            animatorControllersForUi[a].gameObject.SetActive(true);
            animatorControllersForUi[a].OpenClosed(activeState[a]);
        }
    }
}
