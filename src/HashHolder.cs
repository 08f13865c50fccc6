using System;
using UnityEngine;

/// <summary>
/// Gives its object a lasting id, so saved steps can find it again.
/// </summary>
public class HashHolder : MonoBehaviour
{
    public string Hash;

    void Awake()
    {
        if (string.IsNullOrEmpty(Hash))
            Hash = Guid.NewGuid().ToString("N");
    }
}
