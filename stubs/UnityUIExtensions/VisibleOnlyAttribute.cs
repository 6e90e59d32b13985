// Stand-in for Unity UI Extensions' VisibleOnly attribute: marks a serialized field shown read-only in the inspector (no inspector here).
using System;

namespace UnityEngine.UI.Extensions
{
    [AttributeUsage(AttributeTargets.Field)]
    public class VisibleOnlyAttribute : PropertyAttribute
    {
    }
}
