// Stand-in for Unity's Input System (UnityEngine.InputSystem: InputAction, InputActionType, InputSystem).
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly InputAction action;
            internal CallbackContext(InputAction action)
            {
                this.action = action;
            }
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }

        readonly List<(string path, Vector2 factor)> bindings = new List<(string, Vector2)>();
        internal string name { get; }
        internal InputActionType type { get; }
        internal bool enabled { get; private set; }
        public event Action<CallbackContext> performed;

        public InputAction(string name, InputActionType type = InputActionType.Value)
        {
            this.name = name;
            this.type = type;
        }

        /// <summary>
        /// The factor and direction have no Unity counterpart; ReadValue multiplies each control by
        /// them. This AddBinding returns the action itself, not Unity's binding syntax.
        /// </summary>
        public InputAction AddBinding(string path, float factor = 1f) => AddBinding(path, new Vector2(factor, 0f));
        public InputAction AddBinding(string path, Vector2 direction)
        {
            bindings.Add((path, direction));
            return this;
        }

        public void Enable()
        {
            if (enabled)
            {
                return;
            }
            enabled = true;
            InputSystem.enabledActions.Add(this);
        }

        public void Disable()
        {
            enabled = false;
            InputSystem.enabledActions.Remove(this);
        }

        // Sum over the bindings of control value x factor; a disabled action reads the default.
        public T ReadValue<T>() where T : struct
        {
            Vector2 sum = new Vector2(0f, 0f);
            if (enabled)
                foreach (var b in bindings)
                {
                    sum += b.factor * InputSystem.GetControl(b.path);
                }
            if (typeof(T) == typeof(Vector2))
            {
                return (T)(object)sum;
            }
            if (typeof(T) == typeof(float))
            {
                return (T)(object)sum.x;
            }
            // Only float and Vector2 can be read here, and any other type throws, while Unity
            // reads any value type the bound controls produce.
            throw new InvalidOperationException($"Action '{name}' cannot be read as {typeof(T).Name}");
        }

        internal bool IsBoundTo(string path) => bindings.Exists(b => InputSystem.SamePath(b.path, path));

        internal void ControlChanged(float controlValue)
        {
            if (type != InputActionType.Button || controlValue != 0f)
            {
                performed?.Invoke(new CallbackContext(this));
            }
        }
    }

    public static class InputSystem
    {
        static readonly Dictionary<string, float> controls = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();

        internal static bool SamePath(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        internal static float GetControl(string path) => controls.TryGetValue(path, out float v) ? v : 0f;

        // Host API: a device control (e.g. "<Keyboard>/w", "<Mouse>/delta/x") takes a value; on a change every
        // enabled action bound to it fires performed (a Button action only when pressed).
        public static void SetControl(string path, float value)
        {
            if (GetControl(path) == value)
            {
                return;
            }
            controls[path] = value;
            foreach (InputAction action in enabledActions.ToArray())
                if (action.enabled && action.IsBoundTo(path))
                {
                    action.ControlChanged(value);
                }
        }

        // Host API: every control back to rest (between runs), without firing actions.
        internal static void ResetControls() => controls.Clear();
    }
}
