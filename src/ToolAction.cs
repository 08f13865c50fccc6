using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// A step done with a tool on an object: it ends when the tool touches the object.
/// </summary>
public class ToolAction : ActionObject, ISerializable
{
    public GameObject selectedGO;
    public string selectedHash;
    public GameObject toolGO;

    public GameObject GetGameObject()
    {
        if (!selectedGO && !string.IsNullOrEmpty(selectedHash))
            selectedGO = HashingManager.instance.GetGOFromHash(selectedHash);
        return selectedGO;
    }

    public GameObject GetToolObject()
    {
        return toolGO;
    }

    protected bool Touching()
    {
        GameObject go = GetGameObject();
        if (!go || !toolGO)
            return false;
        Collider a = toolGO.GetComponentInChildren<Collider>();
        Collider b = go.GetComponentInChildren<Collider>();
        return a && b && a.bounds.Intersects(b.bounds);
    }

    public override void Update()
    {
        if (running && Touching())
            TriggerOutput(outPuts[0].name);
    }

    public ToolAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
