// Stand-in for NaughtyAttributes: inspector attributes, markers only.
using System;

namespace NaughtyAttributes
{
    /// <summary>
    /// Unlike NaughtyAttributes, whose ButtonAttribute keeps its label as Text, the label argument
    /// here is dropped.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}
