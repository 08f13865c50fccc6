using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Welds its object to the weldTo object (it follows it from then on), then passes on.
/// </summary>
public class WeldAction : GameObjectAction, ISerializable
{
    public GameObject weldTo;

    public override void Triggered(string id)
    {
        GameObject go = GetGameObject();
        if (go && weldTo)
        {
            go.transform.SetParent(weldTo.transform, true);
            Rigidbody rb = go.GetComponent<Rigidbody>();
            if (rb)
                rb.isKinematic = true;
        }
        base.Triggered(id);
    }

    public WeldAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
