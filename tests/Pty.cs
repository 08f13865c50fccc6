/*
 * Uses socat to create a linked pair of raw pseudo-terminals. The component under test opens one
 * end (`app`), and the test reads and writes the other end as the device. Enable configures the
 * component while its object is inactive, then switches it on. SerialListener on the same object
 * collects every message and connection event into the shared `got` list. Dispose runs the scene
 * teardown first, then closes the device end and stops socat.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// A device on a socat pty pair: the component opens `app`, the test is the device.
public abstract class SerialScene : Scene, IDisposable
{
    protected Process socat;
    protected SerialPort device;
    protected string app;
    protected List<object> got = new List<object>();

    protected SerialScene()
    {
        app = persistent + "/app";
        var dev = persistent + "/dev";
        // Each pty gets a symlink under the persistent path, so both ends can be opened by file
        // name.
        socat = Process.Start("socat", $"pty,raw,echo=0,link={dev} pty,raw,echo=0,link={app}");
        // Waits up to five seconds for socat to create both links before the device end is opened.
        SpinWait.SpinUntil(() => File.Exists(app) && File.Exists(dev), 5000);
        device = new SerialPort(dev) { ReadTimeout = 3000 };
        device.Open();
    }

    protected T Enable<T>() where T : MonoBehaviour
    {
        var go = new GameObject("serial");
        // The object stays inactive while the fields are set, so the component sees its port and
        // listener when it is enabled; `dynamic` lets any component type with these fields be
        // used.
        go.SetActive(false);
        dynamic c = go.AddComponent<T>();
        c.portName = app;
        c.maxUnreadMessages = 5;
        c.messageListener = go;
        go.AddComponent<SerialListener>().got = got;
        go.SetActive(true);
        return (T)c;
    }

    protected void Write(params byte[][] f) => device.Write(f.SelectMany(b => b).ToArray(), 0, f.Sum(b => b.Length));

    protected void Expect(params byte[][] f)
    {
        var want = f.SelectMany(b => b).ToArray();
        var b = new byte[want.Length];
        // Read may return fewer bytes than asked for, so the loop continues until the expected
        // count has arrived; a silent device throws after the three-second timeout.
        for (int i = 0; i < b.Length;) i += device.Read(b, i, b.Length - i);
        Assert.Equal(want, b);
    }

    /// <summary>
    /// True while this process holds a file descriptor that resolves to the same pty as the `app`
    /// link, which means the component has the port open.
    /// </summary>
    protected bool AppOpen => new DirectoryInfo("/proc/self/fd").GetFileSystemInfos().Any(f => f.LinkTarget == new FileInfo(app).LinkTarget);

    /// <summary>
    /// Runs frames until the condition holds, giving up after five seconds.
    /// </summary>
    protected static bool Until(Func<bool> done) => SpinWait.SpinUntil(() => { Host.Frame(); return done(); }, 5000);

    void IDisposable.Dispose()
    {
        Dispose();
        device.Close();
        socat.Kill();
        socat.WaitForExit();
    }
}

public class SerialListener : MonoBehaviour
{
    public List<object> got;
    void OnMessageArrived(object m) => got.Add(m);
    void OnConnectionEvent(bool on) => got.Add(on);
}
