// Stand-in for the Unity engine (UnityEngine.Coroutine and yield instructions): coroutines stepped by the host's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;
/// <summary>
/// Coroutines advance only when the host calls Run for a phase. Each step resumes one routine and
/// records the phase, frame and condition needed before the next step, so a yielded null or unknown
/// value waits one frame, as in Unity.
/// </summary>
public class YieldInstruction { }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction
{
    internal float s;
    public WaitForSeconds(float seconds) { s = seconds; }
}
public class WaitForSecondsRealtime : YieldInstruction
{
    public float waitTime;
    public WaitForSecondsRealtime(float time) { waitTime = time; }
}
public class AsyncOperation : YieldInstruction
{
    public bool isDone { get; internal set; }
}

public sealed class Coroutine : YieldInstruction
{
    internal static readonly List<Coroutine> all = new List<Coroutine>();
    readonly MonoBehaviour owner;
    readonly IEnumerator routine;
    internal bool done;
    int phase, frame;
    Func<bool> ready;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

    internal void Stop()
    {
        done = true;
        all.Remove(this);
        owner.routines?.Remove(this);
    }

    internal void Step()
    {
        object y;
        try
        {
            if (!routine.MoveNext()) { Stop(); return; }
            y = routine.Current;
        }
        catch (Exception e) { Debug.LogException(e); Stop(); return; }
        if (done) return;
        ready = null;
        phase = Host.Normal;
        frame = Time.frameCount + 1;
        switch (y)
        {
            case WaitForSeconds w: double u = Time.now + w.s; ready = () => Time.now >= u - 1e-6; break;
            case WaitForSecondsRealtime w: double r = Time.real + w.waitTime; ready = () => Time.real >= r - 1e-6; break;
            case WaitForEndOfFrame _: At(Host.EndOfFrame); break;
            case Coroutine c: ready = () => c.done; At(Host.Normal); break;
            case AsyncOperation a: ready = () => a.isDone; At(Host.Normal); break;
            case IEnumerator e: var k = owner.StartCoroutine(e); ready = () => k == null || k.done; At(Host.Normal); break;
        }
    }

    void At(int p)
    {
        phase = p;
        frame = Host.phase < p ? Time.frameCount : Time.frameCount + 1;
    }

    internal static void Run(int p)
    {
        foreach (var c in all.ToArray())
            if (!c.done && c.phase == p && Time.frameCount >= c.frame && (c.ready == null || c.ready())) c.Step();
    }
}
