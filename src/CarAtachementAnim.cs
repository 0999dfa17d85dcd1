/*
 * Plays a one-time pop-out animation for an attachment: the first Acticvate call for a
 * parent-and-object name pair starts it and records that pair in PlayerPrefs, so later calls do
 * nothing.
 */
using UnityEngine;

public class CarAtachementAnim : MonoBehaviour
{
    public void Acticvate()
    {
        if (!PlayerPrefs.HasKey(transform.parent.name + gameObject.name))
        {
            StartCoroutine(TransformPos());
            PlayerPrefs.SetInt(transform.parent.name + gameObject.name, 1);
        }
    }
    private System.Collections.IEnumerator TransformPos()
    {
        for (int a = 0; a < transform.childCount; a++)
        {
            // Each child jumps 1 unit outward along its direction from the local origin, then
            // moves back in ten 0.1 steps; children return one after another, and a child at the
            // origin does not move.
            transform.GetChild(a).localPosition += transform.GetChild(a).localPosition.normalized * 1;
        }
        yield return new WaitForSeconds(0.3f);
        for (int a = 0; a < transform.childCount; a++)
        {
            for (int b = 0; b < 10; b++)
            {
                yield return new WaitForFixedUpdate();
                transform.GetChild(a).localPosition -= transform.GetChild(a).localPosition.normalized * 0.1f;
            }         
        }
    }
}
