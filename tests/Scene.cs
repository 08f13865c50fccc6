using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Base of every test: an empty scene, fresh folders for the streaming assets and the persistent data.
public abstract class Scene : IDisposable
{
    protected readonly string streaming;
    protected readonly string persistent;

    protected Scene()
    {
        Host.Reset();
        var root = Path.Combine(Path.GetTempPath(), "vrtests", Guid.NewGuid().ToString("N"));
        streaming = Directory.CreateDirectory(Path.Combine(root, "StreamingAssets")).FullName;
        persistent = Directory.CreateDirectory(Path.Combine(root, "persistent")).FullName;
        Host.SetStreamingAssetsPath(streaming);
        Host.SetPersistentDataPath(persistent);
    }

    public void Dispose()
    {
        Host.Reset();
    }
}
