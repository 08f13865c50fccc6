using System;
using System.Runtime.Serialization;

/// <summary>
/// A tool step where the tool is held on the object; low/high tell an out-of-range result, isPenalty a failed one.
/// </summary>
public class HoldToolAction : ToolAction, ISerializable
{
    public bool low;
    public bool high;
    public bool isPenalty;

    public HoldToolAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
