// Stand-in for the Unity engine (UnityEngine.Component, Behaviour): parts attached to a GameObject.
using System;

namespace UnityEngine;
/// <summary>
/// Removing a component takes it out of its GameObject's list and marks it destroyed, but a
/// Transform is never removed, as Unity also refuses to destroy one.
/// </summary>
public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.tr;
    public override string name { get => go?.name; set => go.name = value; }
    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    internal virtual void Kill()
    {
        if (this is Transform) return;
        go.comps.Remove(this);
        destroyed = true;
    }
}

public class Behaviour : Component
{
    internal bool disabled;
    public bool enabled
    {
        get => !disabled;
        set
        {
            if (disabled != value) return;
            disabled = !value;
            (this as MonoBehaviour)?.Refresh();
        }
    }
}
