using System;
using System.Runtime.Serialization;

/// <summary>
/// A welding step on its selected object.
/// </summary>
public class WeldAction : GameObjectAction, ISerializable
{
    public WeldAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
