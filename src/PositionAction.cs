using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// A step that ends when the object of the step feeding input 0 is within tolerance of targetPosition.
/// </summary>
public class PositionAction : ActionObject, ISerializable
{
    public GameObject cachedGO;
    public Vector3 targetPosition;
    public float tolerance;

    public GameObject GetInputGO()
    {
        Connection c = Controller.Instance.GetConnectionByEndPointId(GetInput(0));
        ActionObject from = c == null ? null : Controller.Instance.GetActionByInOut(c.fromId);
        if (from is GameObjectAction g)
            cachedGO = g.GetGameObject();
        else if (from is ToolAction t)
            cachedGO = t.GetGameObject();
        else if (from is PositionAction p)
            cachedGO = p.GetInputGO();
        return cachedGO;
    }

    public override void Start()
    {
        base.Start();
        if (tolerance <= 0)
            tolerance = 0.05f;
    }

    public override void Triggered(string id)
    {
        base.Triggered(id);
        GetInputGO();
    }

    public override void Update()
    {
        if (running && cachedGO && Vector3.Distance(cachedGO.transform.position, targetPosition) <= tolerance)
            TriggerOutput(outPuts[0].name);
    }

    public PositionAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        foreach (SerializationEntry e in info)
            if (e.Name == "targetPosition")
                targetPosition = (Vector3)info.GetValue(e.Name, typeof(Vector3));
    }

    public new void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue("targetPosition", targetPosition, typeof(Vector3));
    }
}
