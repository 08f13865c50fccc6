// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): script messages found by name and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;
public class MonoBehaviour : Behaviour
{
    internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>(), pending = new List<MonoBehaviour>();
    static readonly Dictionary<(Type, string), (MethodInfo, int)> cache = new Dictionary<(Type, string), (MethodInfo, int)>();
    internal bool awoken, isLive, started, queued;
    internal List<Coroutine> routines;

    static (MethodInfo m, int n) Find(Type type, string name)
    {
        if (cache.TryGetValue((type, name), out var r)) return r;
        for (var t = type; r.Item1 == null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { r = (m, m.GetParameters().Length); break; }
        return cache[(type, name)] = r;
    }

    internal bool Call(string name, object arg = null)
    {
        var (m, n) = Find(GetType(), name);
        if (m == null) return false;
        try
        {
            if (m.Invoke(this, n == 1 ? new[] { arg } : null) is IEnumerator e) StartCoroutine(e);
        }
        catch (TargetInvocationException x) { Debug.LogException(x.InnerException); }
        return true;
    }

    internal void Refresh()
    {
        if (destroyed || go == null) return;
        if (!awoken && go.activeInHierarchy) { awoken = true; Call("Awake"); if (destroyed) return; }
        bool act = go.activeInHierarchy;
        if (act && !disabled && !isLive)
        {
            isLive = true;
            live.Add(this);
            if (!started && !queued) { queued = true; pending.Add(this); }
            Call("OnEnable");
        }
        else if ((!act || disabled) && isLive)
        {
            isLive = false;
            live.Remove(this);
            Call("OnDisable");
        }
        if (!act) StopAllCoroutines();
    }

    internal override void Kill()
    {
        StopAllCoroutines();
        if (isLive) { isLive = false; live.Remove(this); Call("OnDisable"); }
        if (awoken) Call("OnDestroy");
        pending.Remove(this);
        base.Kill();
    }

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        (routines ??= new List<Coroutine>()).Add(c);
        Coroutine.all.Add(c);
        c.Step();
        return c;
    }
    /// <summary>
    /// Only StartCoroutine(IEnumerator) and StopAllCoroutines are provided here. Unity's
    /// MonoBehaviour also has StopCoroutine, string-named coroutines and Invoke.
    /// </summary>
    public void StopAllCoroutines()
    {
        if (routines != null) foreach (var c in routines.ToArray()) c.Stop();
    }
}
