using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions (Unity generates this class from an .inputactions asset, which is missing).
/// Keys drive the car from a keyboard; the "<Gamepad>/..." controls are the ones the on-screen buttons send to.
/// </summary>
public class CarController
{
    public class ActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();

        protected InputAction Add(string name, InputActionType type)
        {
            InputAction action = new InputAction(name, type);
            actions.Add(action);
            return action;
        }
        public void Enable()
        {
            foreach (InputAction a in actions)
            {
                a.Enable();
            }
        }
        public void Disable()
        {
            foreach (InputAction a in actions)
            {
                a.Disable();
            }
        }
    }

    // Drive, Stering and Break are polled; Turbo and Fire report every change, so a release reads 0.
    public class CarActions : ActionMap
    {
        public readonly InputAction Stering, Drive, Break, Turbo, Fire;
        public CarActions()
        {
            Stering = Add("Stering", InputActionType.Value).AddBinding("<Keyboard>/d", 1f).AddBinding("<Keyboard>/a", -1f)
                .AddBinding("<Gamepad>/dpad/right", 1f).AddBinding("<Gamepad>/dpad/left", -1f);
            Drive = Add("Drive", InputActionType.Value).AddBinding("<Keyboard>/w", 1f).AddBinding("<Keyboard>/s", -1f)
                .AddBinding("<Gamepad>/rightTrigger", 1f).AddBinding("<Gamepad>/leftTrigger", -1f);
            Break = Add("Break", InputActionType.Button).AddBinding("<Keyboard>/space").AddBinding("<Gamepad>/buttonEast");
            Turbo = Add("Turbo", InputActionType.Value).AddBinding("<Keyboard>/leftShift").AddBinding("<Gamepad>/buttonNorth");
            Fire = Add("Fire", InputActionType.Value).AddBinding("<Keyboard>/f").AddBinding("<Gamepad>/buttonSouth");
        }
    }

    // ControllEnabled is a Button (one toggle a press); the others report every change.
    public class CameraControllerActions : ActionMap
    {
        public readonly InputAction Camera, Mouse, ControllEnabled, UPDown, Scroller;
        public CameraControllerActions()
        {
            Camera = Add("Camera", InputActionType.Value)
                .AddBinding("<Keyboard>/w", new Vector2(0f, 1f)).AddBinding("<Keyboard>/s", new Vector2(0f, -1f))
                .AddBinding("<Keyboard>/a", new Vector2(-1f, 0f)).AddBinding("<Keyboard>/d", new Vector2(1f, 0f));
            Mouse = Add("Mouse", InputActionType.PassThrough)
                .AddBinding("<Mouse>/delta/x", new Vector2(1f, 0f)).AddBinding("<Mouse>/delta/y", new Vector2(0f, 1f));
            ControllEnabled = Add("ControllEnabled", InputActionType.Button).AddBinding("<Keyboard>/c");
            UPDown = Add("UPDown", InputActionType.Value).AddBinding("<Keyboard>/e", 1f).AddBinding("<Keyboard>/q", -1f);
            Scroller = Add("Scroller", InputActionType.PassThrough).AddBinding("<Mouse>/scroll/y");
        }
    }

    public CarActions Car { get; } = new CarActions();
    public CameraControllerActions CameraController { get; } = new CameraControllerActions();
}
