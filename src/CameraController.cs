/*
 * Free-flying camera driven by the generated input class: Awake subscribes callbacks that store
 * the latest move, look, vertical and speed values, and FixedUpdate applies them only while
 * control is toggled on. The CameraController action map is enabled and disabled along with this
 * component.
 */
using UnityEngine;
using Cinemachine;

public class CameraController : MonoBehaviour
{
    CarController inputs;
    public Vector2 WASD;
    public Vector2 rotate;
    public float mouseSpeed, movieSpeed;
    bool controllEnabled;
    float upDown;
    public void Awake()
    {
        inputs = new CarController();   
        inputs.CameraController.Camera.performed += c =>
        {
            WASD = c.ReadValue<Vector2>();
        };
        inputs.CameraController.Mouse.performed += c =>
        {
            rotate = c.ReadValue<Vector2>();
        };

        inputs.CameraController.ControllEnabled.performed += c =>
        {
            // Each press flips control; while it is on, the cursor is hidden and locked so mouse
            // deltas steer the view.
            controllEnabled = !controllEnabled;
            Cursor.visible = !controllEnabled;
            if (controllEnabled)
            {
                Cursor.lockState = CursorLockMode.Locked;
                return;
            }
            Cursor.lockState = CursorLockMode.None;
        };
        inputs.CameraController.UPDown.performed += c =>
        {
            upDown = c.ReadValue<float>();
        };
        inputs.CameraController.Scroller.performed += c =>
        {
            // Scroll input adds up, so each wheel step changes move speed for good; it is not
            // clamped, so a negative total reverses movement.
            movieSpeed += c.ReadValue<float>();
        };
    }
    Vector2 tempRotation;
    public void FixedUpdate()
    {
        if (controllEnabled) {
            // Yaw comes from horizontal mouse and pitch from inverted vertical mouse, both added
            // into absolute Euler angles, with roll kept at zero.
            tempRotation.y += rotate.x * mouseSpeed;
            tempRotation.x += -rotate.y * mouseSpeed;
            transform.rotation = Quaternion.Euler(tempRotation);
            transform.position += transform.forward * WASD.y * movieSpeed;
            transform.position += transform.right * WASD.x * movieSpeed;
            transform.position += transform.up * upDown * movieSpeed;       
        }
    }
    void OnEnable()
    {
        inputs.CameraController.Enable();
    }

    void OnDisable()
    {
        inputs.CameraController.Disable();
    }
}
