// Stand-in for Unity's attributes, message options and event delegate (UnityEngine.ExecuteInEditMode,
// RequireComponent, SendMessageOptions, UnityEngine.Events.UnityAction<T0>) and the UnityEngine.UI namespace.
using System;

namespace UnityEngine
{
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class RequireComponent : Attribute
    {
        internal Type requiredComponent;

        public RequireComponent(Type requiredComponent)
        {
            this.requiredComponent = requiredComponent;
        }
    }

    public enum SendMessageOptions
    {
        DontRequireReceiver = 1
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}

// A namespace reaches other assemblies only through a type declared in it.
namespace UnityEngine.UI
{
    internal static class NamespaceMarker
    {
    }
}
