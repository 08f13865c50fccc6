/*
 * A step done with a tool on an object. It keeps the target object, the hash that identifies it,
 * and the tool. A missing target is looked up again from the hash when it is asked for.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// A step done with a tool on an object.
/// </summary>
public class ToolAction : ActionObject, ISerializable
{
    public GameObject selectedGO;
    public string selectedHash;
    public GameObject toolGO;

    public GameObject GetGameObject()
    {
        // Unity's null test also counts a destroyed object as missing.
        if (!selectedGO && !string.IsNullOrEmpty(selectedHash))
            selectedGO = HashingManager.instance.GetGOFromHash(selectedHash);
        return selectedGO;
    }

    public GameObject GetToolObject()
    {
        return toolGO;
    }

    public ToolAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
