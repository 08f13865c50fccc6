using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// A tool step where the tool must be held on the object for holdTime seconds (within tolerance):
/// it ends when the tool leaves; shorter is low, longer is high, either is a penalty.
/// </summary>
public class HoldToolAction : ToolAction, ISerializable
{
    public float holdTime;
    public float tolerance;
    public bool low;
    public bool high;
    public bool isPenalty;

    public override void Triggered(string id)
    {
        base.Triggered(id);
        timeInUse = 0;
    }

    public override void Update()
    {
        if (!running)
            return;
        if (Touching())
            timeInUse += Time.deltaTime;
        else if (timeInUse > 0)
        {
            low = timeInUse < holdTime - tolerance;
            high = timeInUse > holdTime + tolerance;
            isPenalty = low || high;
            TriggerOutput(outPuts[0].name);
        }
    }

    public HoldToolAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        foreach (SerializationEntry e in info)
            if (e.Name == "holdTime")
                holdTime = info.GetSingle(e.Name);
            else if (e.Name == "tolerance")
                tolerance = info.GetSingle(e.Name);
    }

    public new void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue("holdTime", holdTime);
        info.AddValue("tolerance", tolerance);
    }
}
