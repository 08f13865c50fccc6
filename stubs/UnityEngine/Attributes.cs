// Stand-in for the Unity engine (UnityEngine inspector attributes): markers; only RequireComponent has an effect.
using System;

namespace UnityEngine;
[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
}
