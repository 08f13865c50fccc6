using System.Collections.Generic;
using GILES;
using UnityEngine;

/// <summary>
/// Finds scene objects by their HashHolder id, caching what it has found.
/// </summary>
public class HashingManager : pb_MonoBehaviourSingleton<HashingManager>
{
    readonly Dictionary<string, GameObject> table = new Dictionary<string, GameObject>();

    public GameObject GetGOFromHash(string hash)
    {
        if (table.TryGetValue(hash, out GameObject go) && go)
            return go;
        foreach (HashHolder h in FindObjectsOfType<HashHolder>(true))
            if (h.Hash != null)
                table[h.Hash] = h.gameObject;
        return table.TryGetValue(hash, out go) && go ? go : null;
    }

    public void ClearHashTable()
    {
        table.Clear();
    }
}
