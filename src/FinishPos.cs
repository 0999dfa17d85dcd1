/*
 * Calls GameManager.Finish with the configured end state once, when the first layer-9 collider
 * enters the trigger.
 */
using UnityEngine;

public class FinishPos : MonoBehaviour
{
    public GameManager gameManager;
    public GameManager.GameEndState endState;
    private bool triggered;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 9 && !triggered)
        {
            triggered = true;
            gameManager.Finish(endState);
        }
    }

}
