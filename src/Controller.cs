/*
 * Keeps the level's links as plain pairs of endpoint ids and resolves ids back to actions. Each
 * lookup scans every ActionObject, including inactive ones, on each call.
 */
using System.Collections.Generic;
using GILES;
using UnityEngine;

/// <summary>
/// Holds the level's connections between action endpoints and finds actions by name or endpoint.
/// </summary>
public class Controller : pb_MonoBehaviourSingleton<Controller>
{
    public static Controller Instance
    {
        get { return instance; }
    }

    public List<Connection> connections = new List<Connection>();

    /// <summary>
    /// Links are appended without a duplicate check. The same pair added twice is followed twice by
    /// TriggerOutput.
    /// </summary>
    public Connection Connect(string fromId, string toId)
    {
        var c = new Connection { fromId = fromId, toId = toId };
        connections.Add(c);
        return c;
    }

    /// <summary>
    /// This matches the action's object name, not its endpoint names, and returns the first match
    /// found.
    /// </summary>
    public ActionObject GetActionById(string id)
    {
        foreach (ActionObject a in FindObjectsOfType<ActionObject>(true))
            if (a.name == id)
                return a;
        return null;
    }

    public Connection[] GetConnectionsByEndPointId(string id)
    {
        // This returns links in both directions, so callers must check fromId or toId themselves.
        return connections.FindAll(c => c.fromId == id || c.toId == id).ToArray();
    }

    public Connection GetConnectionByEndPointId(string id)
    {
        return connections.Find(c => c.fromId == id || c.toId == id);
    }

    public ActionObject GetActionByInOut(string id)
    {
        // This returns the first action owning an input or output object with this name. Destroyed
        // endpoints are skipped by the null check in Has.
        foreach (ActionObject a in FindObjectsOfType<ActionObject>(true))
            if (Has(a.inPuts, id) || Has(a.outPuts, id))
                return a;
        return null;
    }

    static bool Has(GameObject[] ends, string id)
    {
        if (ends != null)
            foreach (GameObject end in ends)
                if (end && end.name == id)
                    return true;
        return false;
    }

    public void ClearAll()
    {
        // Only the links are removed; the actions stay in the scene.
        connections.Clear();
    }
}
