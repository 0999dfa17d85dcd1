// Stand-in for Unity's input layouts attribute (UnityEngine.InputSystem.Layouts.InputControlAttribute).
using System;

namespace UnityEngine.InputSystem.Layouts
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InputControlAttribute : Attribute
    {
        public string layout { get; set; }
    }
}
