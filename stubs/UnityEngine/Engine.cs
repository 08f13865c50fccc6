// Stand-in for the Unity engine (UnityEngine Time, Input, Screen, Application, Debug, Resources, Camera): host-driven values.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine;
/// <summary>
/// These values change only when the host calls Advance, Reset or the internal setters. Game time
/// and real time grow by the same step, unlike Unity, where real time follows the wall clock.
/// </summary>
public static class Time
{
    internal static double now, real;
    public static float time => (float)now;
    public static float deltaTime { get; internal set; }
    public static int frameCount { get; internal set; }
    internal static void Advance(float dt)
    {
        frameCount++;
        deltaTime = dt;
        now += dt;
        real += dt;
    }
    internal static void Reset()
    {
        now = real = 0;
        deltaTime = 0;
        frameCount = 0;
    }
}

public static class Input
{
    public static Vector3 mousePosition { get; internal set; }
    public static Vector2 mouseScrollDelta { get; internal set; }
}

public static class Screen
{
    public static int width { get; internal set; } = 1920;
    public static int height { get; internal set; } = 1080;
}

public static class Application
{
    internal static string sa, pd;
    public static string streamingAssetsPath => sa ??= Dir("StreamingAssets");
    public static string persistentDataPath => pd ??= Dir("PersistentData");
    static string Dir(string n) => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-stand-in", n)).FullName;
}

public static class Debug
{
    static string S(object m) => m == null ? "Null" : m.ToString();
    public static void Log(object message) => Console.WriteLine(S(message));
    public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + S(message));
    public static void LogError(object message) => Console.Error.WriteLine("Error: " + S(message));
    public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
}

public static class Resources
{
    internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path, Type systemTypeInstance)
    {
        string b = Path.Combine(AppContext.BaseDirectory, "Resources", path), key = path + "|" + systemTypeInstance;
        if (loaded.TryGetValue(key, out var o) && o) return o;
        o = null;
        foreach (var e in new[] { ".png", ".jpg", ".jpeg" })
            if (o == null && File.Exists(b + e) && systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
            {
                var t = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                t.LoadImage(File.ReadAllBytes(b + e));
                o = t;
            }
        // The .mat file's contents are never read: it yields a plain Standard material, whereas
        // Unity loads the saved material.
        if (o == null && File.Exists(b + ".mat") && systemTypeInstance.IsAssignableFrom(typeof(Material)))
            o = new Material(Shader.Find("Standard")) { name = Path.GetFileName(path) };
        return o == null ? null : loaded[key] = o;
    }
}

public class Camera : Behaviour
{
    public static Camera main
    {
        get
        {
            Camera f = null;
            foreach (var g in GameObject.all)
                if (g.activeInHierarchy)
                    foreach (var c in g.comps)
                        if (c is Camera k && k.enabled)
                        {
                            if (g.tag == "MainCamera") return k;
                            f ??= k;
                        }
            // With no enabled camera tagged MainCamera, the first enabled camera found is
            // returned, whereas Unity returns null.
            return f;
        }
    }
    public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
}
