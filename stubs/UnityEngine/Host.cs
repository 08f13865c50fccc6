// Stand-in for the Unity engine's player loop: the host runs frames, sets input, screen and folders, and empties the scene.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;
public static class Host
{
    internal const int Starting = 0, Fixed = 1, Updating = 2, Normal = 3, EndOfFrame = 4, Idle = 5;
    internal static int phase = Idle;
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static void Frame(float deltaTime = 0.02f)
    {
        Time.Advance(deltaTime);
        phase = Starting;
        foreach (var m in MonoBehaviour.pending.ToArray())
            if (m.destroyed) MonoBehaviour.pending.Remove(m);
            else if (m.isLive && !m.started) { MonoBehaviour.pending.Remove(m); m.started = true; m.Call("Start"); }
        phase = Fixed;
        Each("FixedUpdate");
        Coroutine.Run(Fixed);
        phase = Updating;
        Each("Update");
        Each("LateUpdate");
        // Trigger messages are sent once per frame, after LateUpdate, and need no Rigidbody. Unity
        // sends them in the physics step after FixedUpdate, and only when one collider of the pair
        // has a Rigidbody.
        Triggers();
        EventSystems.EventSystem.HostPointerFrame();
        phase = Normal;
        Coroutine.Run(Normal);
        phase = EndOfFrame;
        Coroutine.Run(EndOfFrame);
        phase = Idle;
        Object.Sweep();
        Input.mouseScrollDelta = Vector2.zero;
    }

    public static void Run(float seconds, float deltaTime = 0.02f)
    {
        for (double t = 0; t < seconds - 1e-6; t += deltaTime) Frame(deltaTime);
    }

    static void Each(string message)
    {
        foreach (var m in MonoBehaviour.live.ToArray()) if (m.isLive && m.started) m.Call(message);
    }

    public static void DrawGizmos()
    {
        foreach (var m in MonoBehaviour.live.ToArray()) if (m.isLive) m.Call("OnDrawGizmos");
    }

    static void Triggers()
    {
        var cs = new List<Collider>();
        var bs = new List<Bounds>();
        foreach (var g in GameObject.all)
            if (g.activeInHierarchy)
                foreach (var c in g.comps)
                    if (c is Collider k && k.enabled) { cs.Add(k); bs.Add(k.bounds); }
        var now = new HashSet<(Collider, Collider)>();
        // Overlap is judged only on world-space bounding boxes, not on the collider shapes as in
        // Unity.
        for (int i = 0; i < cs.Count; i++)
            for (int j = i + 1; j < cs.Count; j++)
                if ((cs[i].isTrigger || cs[j].isTrigger) && cs[i].go != cs[j].go && bs[i].Intersects(bs[j])) now.Add((cs[i], cs[j]));
        var was = touching;
        touching = now;
        foreach (var p in now) Send(p, was.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
        foreach (var p in was) if (!now.Contains(p)) Send(p, "OnTriggerExit");
    }

    static void Send((Collider a, Collider b) p, string message)
    {
        Tell(p.a, p.b, message);
        Tell(p.b, p.a, message);
    }

    static void Tell(Collider to, Collider other, string message)
    {
        if (to.destroyed) return;
        foreach (var c in to.go.comps.ToArray()) if (c is MonoBehaviour m && !m.destroyed) m.Call(message, other);
    }

    public static void Reset()
    {
        for (int i = 0; i < 8 && GameObject.all.Count > 0; i++)
            foreach (var g in GameObject.all.ToArray()) if (!g.destroyed && g.tr.parentT == null) Object.DestroyImmediate(g);
        GameObject.all.Clear();
        MonoBehaviour.live.Clear();
        MonoBehaviour.pending.Clear();
        Coroutine.all.Clear();
        Object.doomed.Clear();
        Resources.loaded.Clear();
        touching.Clear();
        Time.Reset();
        phase = Idle;
        Input.mousePosition = Vector3.zero;
        Input.mouseScrollDelta = Vector2.zero;
        SetScreen(1920, 1080);
        Application.sa = Application.pd = null;
        EventSystems.EventSystem.HostReset();
    }

    public static void SetMouse(Vector3 position) => Input.mousePosition = position;
    public static void SetScroll(Vector2 delta) => Input.mouseScrollDelta = delta;
    public static void SetScreen(int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
    }
    public static void SetStreamingAssetsPath(string path) => Application.sa = Directory.CreateDirectory(path).FullName;
    public static void SetPersistentDataPath(string path) => Application.pd = Directory.CreateDirectory(path).FullName;
}
