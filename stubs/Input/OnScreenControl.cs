// Stand-in for Unity's on-screen controls (UnityEngine.InputSystem.OnScreen.OnScreenControl).
using System;

namespace UnityEngine.InputSystem.OnScreen
{
    public abstract class OnScreenControl : MonoBehaviour
    {
        protected abstract string controlPathInternal { get; set; }

        public string controlPath
        {
            get => controlPathInternal;
            set => controlPathInternal = value;
        }

        protected void SendValueToControl<TValue>(TValue value) where TValue : struct
        {
            if (!string.IsNullOrEmpty(controlPath))
            {
                // Values become one float through Convert.ToSingle; Unity writes typed values to
                // an on-screen device.
                InputSystem.SetControl(controlPath, Convert.ToSingle(value));
            }
        }

        // As in Unity, a disabled on-screen control lets go of its control.
        protected virtual void OnDisable()
        {
            if (!string.IsNullOrEmpty(controlPath) && InputSystem.GetControl(controlPath) != 0f)
            {
                SendValueToControl(0f);
            }
        }
    }
}
