/*
 * On-screen button that sends 1 on press and 0 on release to the input control at m_ControlPath
 * and swaps its Image between pressed and released looks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.OnScreen;
using UnityEngine.UI;

[AddComponentMenu("Input/On-Screen Button")]
public class UIButton : OnScreenControl, IPointerDownHandler, IPointerUpHandler {

    Image buttonImage;
    public Sprite DownImage;
    public Sprite UpImage;
    public Color DownColor;

    private void Start()
    {
        if (GetComponent<Image>())
        {
            buttonImage = GetComponent<Image>();
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        SendValueToControl(0.0f);
        // When DownImage is set, sprites are swapped; otherwise the tint changes to DownColor and
        // back to white.
        if (DownImage) buttonImage.sprite = UpImage;
        else buttonImage.color = Color.white;
    }
    public void OnPointerDown(PointerEventData data)
    {
        SendValueToControl(1.0f);
        if (DownImage) buttonImage.sprite = DownImage;
        else buttonImage.color = DownColor;
    }


    /// <summary>
    /// The InputControl attribute limits the path chosen in the inspector to button-layout
    /// controls, and controlPathInternal exposes that path to OnScreenControl.
    /// </summary>
    [SerializeField]
    [InputControl(layout = "Button")]
    private string m_ControlPath;

    protected override string controlPathInternal { get { return m_ControlPath; } set { m_ControlPath = value; } }
}
