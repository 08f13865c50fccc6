/*
 * Names a scene object by its HashHolder id for the steps this one feeds. GetGameObject resolves
 * the id lazily through HashingManager, and serialization stores the id under "selectedGOHash".
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// A step naming a scene object for the steps it feeds.
/// </summary>
public class GameObjectAction : ActionObject, ISerializable
{
    public GameObject selectedGO;
    public string selectedHash;

    public GameObject GetGameObject()
    {
        // A destroyed or unset object counts as false, so it is looked up again by hash.
        if (!selectedGO && !string.IsNullOrEmpty(selectedHash))
            selectedGO = HashingManager.instance.GetGOFromHash(selectedHash);
        return selectedGO;
    }

    public GameObjectAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        foreach (SerializationEntry e in info)
            if (e.Name == "selectedGOHash")
                selectedHash = info.GetString(e.Name);
    }

    /// <summary>
    /// Because the class lists ISerializable again, interface calls reach this method rather than
    /// the base one.
    /// </summary>
    public new void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        GameObject go = GetGameObject();
        HashHolder h = go ? go.GetComponent<HashHolder>() : null;
        // A live holder's hash takes priority over the stored one.
        info.AddValue("selectedGOHash", h ? h.Hash : selectedHash);
    }
}
