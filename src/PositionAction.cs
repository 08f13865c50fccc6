/*
 * Finds the object a placing step acts on. It follows the connection into input 0 back to the step
 * that feeds it. An object or tool step supplies its selected object, and a feeding placing step
 * is asked the same question in turn, so chains resolve to the first object found.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// A placing step; its object is the one of the step feeding input 0.
/// </summary>
public class PositionAction : ActionObject, ISerializable
{
    public GameObject cachedGO;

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
        // When no feeding step is found or it is another kind of step, the object cached by an
        // earlier call is returned unchanged.
        return cachedGO;
    }

    public PositionAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
