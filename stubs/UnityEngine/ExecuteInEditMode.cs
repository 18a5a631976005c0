// Stand-in for Unity's UnityEngine.ExecuteInEditMode: there is no editor here, so the mark changes nothing.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
