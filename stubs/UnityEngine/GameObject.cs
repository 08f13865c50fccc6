// Stand-in for the Unity engine (UnityEngine.GameObject): scene objects holding components, activation and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine;
/// <summary>
/// Only Sphere and Cube exist here, whereas Unity also offers Capsule, Cylinder, Plane and Quad.
/// CreatePrimitive builds both without texture coordinates: the sphere is a coarse grid of 9 rings
/// by 17 points with radius 0.5, and the cube has 8 shared corners. Recalculated normals are
/// therefore smoothed across the cube's edges, unlike Unity's cube, whose faces are flat.
/// </summary>
public enum PrimitiveType { Sphere, Cube }

public sealed class GameObject : Object
{
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> comps = new List<Component>();
    internal Transform tr;
    bool off;
    string tg;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name)
    {
        this.name = name;
        tr = new Transform { go = this };
        comps.Add(tr);
        all.Add(this);
    }

    public Transform transform => tr;
    public GameObject gameObject => this;
    public string tag { get => tg ?? "Untagged"; set => tg = value; }
    public bool activeSelf => !off;
    public bool activeInHierarchy => !off && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
    internal void SetOff(bool v) => off = v;
    public void SetActive(bool value)
    {
        if (destroyed) throw new MissingReferenceException(name + " has been destroyed");
        if (off != value) return;
        off = !value;
        Refresh();
    }
    internal void Refresh()
    {
        foreach (var c in comps.ToArray()) (c as MonoBehaviour)?.Refresh();
        foreach (var t in tr.children.ToArray()) t.go.Refresh();
    }
    internal void Kill()
    {
        foreach (var t in tr.children.ToArray()) t.go.Kill();
        foreach (var c in comps.ToArray()) c.Kill();
        tr.parentT?.children.Remove(tr);
        all.Remove(this);
        destroyed = tr.destroyed = true;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type t)
    {
        if (t == typeof(RectTransform)) return Rect();
        foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
        var c = (Component)New(t);
        c.go = this;
        comps.Add(c);
        (c as MonoBehaviour)?.Refresh();
        return c;
    }
    RectTransform Rect()
    {
        if (tr is RectTransform r) return r;
        r = new RectTransform { go = this, parentT = tr.parentT, children = tr.children, localRotation = tr.lr, localScale = tr.ls };
        r.localPosition = tr.lp;
        foreach (var ch in r.children) ch.parentT = r;
        if (r.parentT != null) r.parentT.children[r.parentT.children.IndexOf(tr)] = r;
        comps[comps.IndexOf(tr)] = r;
        tr.destroyed = true;
        return (RectTransform)(tr = r);
    }

    public T GetComponent<T>()
    {
        foreach (var c in comps) if (c is T t) return t;
        return default;
    }
    public Component GetComponent(Type type)
    {
        foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
        return null;
    }
    public T[] GetComponents<T>()
    {
        var l = new List<T>();
        foreach (var c in comps) if (c is T t) l.Add(t);
        return l.ToArray();
    }
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        var a = GetComponentsInChildren<T>(includeInactive);
        return a.Length > 0 ? a[0] : default;
    }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var l = new List<T>();
        Collect(l, includeInactive);
        return l.ToArray();
    }
    void Collect<T>(List<T> l, bool inactive)
    {
        if (!inactive && !activeInHierarchy) return;
        foreach (var c in comps) if (c is T t) l.Add(t);
        foreach (var ch in tr.children) ch.go.Collect(l, inactive);
    }
    public T GetComponentInParent<T>(bool includeInactive = false)
    {
        for (var t = tr; t != null; t = t.parentT)
            if (includeInactive || t.go.activeInHierarchy)
                foreach (var c in t.go.comps) if (c is T r) return r;
        return default;
    }

    public static GameObject Find(string name)
    {
        foreach (var g in all) if (g.name == name && g.activeInHierarchy) return g;
        return null;
    }

    public void SendMessage(string methodName, object value = null)
    {
        bool any = false;
        foreach (var c in comps.ToArray()) if (c is MonoBehaviour m && m.Call(methodName, value)) any = true;
        if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }

    public static GameObject CreatePrimitive(PrimitiveType type)
    {
        bool ball = type == PrimitiveType.Sphere;
        var g = new GameObject(type.ToString());
        var v = new List<Vector3>();
        var t = new List<int>();
        if (ball)
        {
            for (int i = 0; i <= 8; i++)
                for (int j = 0; j <= 16; j++)
                {
                    float a = MathF.PI * i / 8, b = MathF.PI * j / 8;
                    v.Add(new Vector3(MathF.Sin(a) * MathF.Cos(b), MathF.Cos(a), MathF.Sin(a) * MathF.Sin(b)) * 0.5f);
                    if (i < 8 && j < 16) { int p = i * 17 + j, q = p + 17; t.AddRange(new[] { p, p + 1, q, q, p + 1, q + 1 }); }
                }
        }
        else
        {
            for (int i = 0; i < 8; i++) v.Add(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
            int[] f = { 0, 2, 6, 4, 1, 5, 7, 3, 0, 4, 5, 1, 2, 3, 7, 6, 0, 1, 3, 2, 4, 6, 7, 5 };
            for (int i = 0; i < 24; i += 4) t.AddRange(new[] { f[i], f[i + 1], f[i + 2], f[i], f[i + 2], f[i + 3] });
        }
        var m = new Mesh { name = type.ToString(), vertices = v.ToArray(), triangles = t.ToArray() };
        m.RecalculateNormals();
        g.AddComponent<MeshFilter>().sharedMesh = m;
        g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
        if (ball) g.AddComponent<SphereCollider>(); else g.AddComponent<BoxCollider>();
        return g;
    }
}
