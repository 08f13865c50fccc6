// Stand-in for the Unity engine (UnityEngine.Object): names, destroyed-equals-null, deferred destroy, cloning and scene queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;
public class Object
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static readonly List<(Object o, double t)> doomed = new List<(Object, double)>();
    string n;
    internal bool destroyed;
    public virtual string name { get => n; set => n = value; }
    public override string ToString() => name + " (" + GetType().FullName + ")";
    public override bool Equals(object o) => base.Equals(o);
    public override int GetHashCode() => base.GetHashCode();
    static bool Dead(Object o) => (object)o == null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);

    public static void Destroy(Object obj, float t = 0) { if (obj) doomed.Add((obj, Time.now + t)); }
    public static void DestroyImmediate(Object obj)
    {
        if (!obj) return;
        if (obj is GameObject g) g.Kill();
        else if (obj is Component c) c.Kill();
        else obj.destroyed = true;
    }
    internal static void Sweep()
    {
        var due = doomed.FindAll(d => d.t <= Time.now + 1e-6);
        doomed.RemoveAll(d => d.t <= Time.now + 1e-6);
        foreach (var d in due) DestroyImmediate(d.o);
    }
    /// <summary>
    /// This does nothing here, since there is no scene loading. In Unity it keeps the object alive
    /// when a new scene is loaded.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { }

    public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
    {
        var l = Scan(typeof(T), includeInactive);
        return l.Count > 0 ? (T)l[0] : null;
    }
    public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => Scan(typeof(T), includeInactive).ConvertAll(o => (T)o).ToArray();
    static List<Object> Scan(Type t, bool inactive)
    {
        var l = new List<Object>();
        foreach (var g in GameObject.all)
        {
            if (!inactive && !g.activeInHierarchy) continue;
            if (t.IsInstanceOfType(g)) l.Add(g);
            foreach (var c in g.comps) if (t.IsInstanceOfType(c)) l.Add(c);
        }
        return l;
    }

    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);
    static Object Clone(Object o, Transform parent)
    {
        var map = new Dictionary<Object, Object>();
        GameObject g = o as GameObject ?? (o as Component)?.gameObject;
        if (g == null)
        {
            var r = (Object)New(o.GetType());
            Fill(o, r, map);
            r.name = o.name + "(Clone)";
            return r;
        }
        var root = Dup(g, map, null);
        if (parent != null) { root.tr.parentT = parent; parent.children.Add(root.tr); }
        foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
            if (!(kv.Key is GameObject) && !(kv.Key is Transform)) Fill(kv.Key, kv.Value, map);
        root.name = g.name + "(Clone)";
        root.Refresh();
        return map[o];
    }
    internal static object New(Type t)
    {
        var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
    }
    static GameObject Dup(GameObject g, Dictionary<Object, Object> map, Transform parent)
    {
        var c = new GameObject(g.name) { tag = g.tag };
        c.SetOff(!g.activeSelf);
        if (g.tr is RectTransform) c.AddComponent<RectTransform>();
        c.tr.CopyFrom(g.tr);
        map[g] = c;
        map[g.tr] = c.tr;
        if (parent != null) { c.tr.parentT = parent; parent.children.Add(c.tr); }
        foreach (var k in g.comps)
        {
            if (k is Transform) continue;
            var n = (Component)New(k.GetType());
            n.go = c;
            c.comps.Add(n);
            map[k] = n;
            if (k is Behaviour b) ((Behaviour)n).disabled = b.disabled;
        }
        foreach (var ch in g.tr.children) Dup(ch.go, map, c.tr);
        return c;
    }
    static void Fill(object s, object d, Dictionary<Object, Object> map)
    {
        for (var t = s.GetType(); t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(All))
                if (!f.IsDefined(typeof(NonSerializedAttribute)) && (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                {
                    var v = Fix(f.GetValue(s), map, 0);
                    if (v != null || !(f.GetValue(s) is Delegate)) f.SetValue(d, v);
                }
    }
    static readonly MethodInfo mwc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
    static object Fix(object v, Dictionary<Object, Object> map, int depth)
    {
        if (v == null || v is string || v is Delegate) return v is Delegate ? null : v;
        if (v is Object o) return map.TryGetValue(o, out var n) ? n : v;
        var t = v.GetType();
        if (t.IsValueType || depth > 8) return v;
        if (v is Array a)
        {
            var c = (Array)a.Clone();
            if (a.Rank == 1 && !t.GetElementType().IsValueType)
                for (int i = 0; i < c.Length; i++) c.SetValue(Fix(a.GetValue(i), map, depth + 1), i);
            return c;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var l = (IList)Activator.CreateInstance(t);
            foreach (var e in (IList)v) if (!(e is Delegate)) l.Add(Fix(e, map, depth + 1));
            return l;
        }
        // Dictionary fields are copied entry by entry here. Unity does not serialize dictionaries,
        // so its clone keeps whatever the constructor set.
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            var m = (IDictionary)Activator.CreateInstance(t);
            foreach (DictionaryEntry e in (IDictionary)v) m[Fix(e.Key, map, depth + 1)] = Fix(e.Value, map, depth + 1);
            return m;
        }
        // Objects of types without [Serializable], and of core-library types, are shared by
        // reference with the clone. Unity does not serialize such fields, so its clone keeps what
        // the constructor set.
        if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
        var r = mwc.Invoke(v, null);
        for (var b = t; b != null; b = b.BaseType)
            foreach (var f in b.GetFields(All)) f.SetValue(r, Fix(f.GetValue(v), map, depth + 1));
        return r;
    }
}

/// Thrown when a destroyed object is used.
public class MissingReferenceException : Exception
{
    public MissingReferenceException(string message) : base(message) { }
}
