using System;
using System.Runtime.Serialization;

/// <summary>
/// A tool step with a real (tracked) tool; low/high tell an out-of-range result, isPenalty a failed one.
/// </summary>
public class RealToolAction : ToolAction, ISerializable
{
    public bool low;
    public bool high;
    public bool isPenalty;

    public RealToolAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
