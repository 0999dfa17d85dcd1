/*
 * Moves a UI panel toward an open or closed position after OpenClosed, fading an optional shadow
 * and hiding the panel when a close finishes.
 */
using UnityEngine;
using UnityEngine.UI;
public class AnimatorControllerForUi : MonoBehaviour
{
    RectTransform rectTransform;
    public Vector2 openPos;
    public Vector2 ClosedPos;
    public Image shadow;
    public float speed;
    bool open;
    bool active;
    Color shadowColor;
    Vector2 targetPos;
     void Awake(){
        rectTransform = GetComponent<RectTransform>();
    }
    public void OpenClosed(bool open){
        this.open = open;
        // Activated first so that Update can run the slide.
        gameObject.SetActive(true);
        if(open){
            targetPos = openPos;
        }else{
            targetPos = ClosedPos;
        }
        active = true;
    }
    void Update()
    {
        if(active){
            rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition,targetPos,speed * Time.deltaTime);
            if(shadow){
                // Alpha is 0.7 at openPos, minus the panel's distance from openPos as a fraction
                // of the open-to-closed span; halfway gives 0.2.
                shadowColor.a = 0.7f - (Vector2.Distance(rectTransform.anchoredPosition,openPos) / (Vector2.Distance(openPos,ClosedPos)));
                shadow.color = shadowColor;
            }
            // Within one unit counts as arrived.
            if(Vector2.Distance(rectTransform.anchoredPosition,targetPos)<1){
                if(!open){
                  gameObject.SetActive(false);
                }
                active = false;
            }
        }
    }
}
