/*
 * Writes an .obj, an .stl and a .wav into the persistent folder and drops them on FileDragAndDrop.
 * The models appear under the pb_Scene root at once: the obj as an UploadedFile child, the stl as
 * "UploadedModel". The sound appears in the prefab browser's Sounds list only after the next
 * frame.
 */
using System.IO;
using System.Linq;
using GILES;
using GILES.Interface;
using UnityEngine;
using Xunit;

public class FileDragAndDropTests : Scene
{
    [Fact]
    public void DropsGoToTheirLoaderAndBrowserRebuildsAFrameLater()
    {
        new GameObject().AddComponent<RuntimeTriLibLoader>().gameObject.AddComponent<RuntimeCADLoader>();
        var browser = pb_PrefabBrowser.instance;
        Host.Frame();
        var files = new[] { ("a.obj", RuntimeTriLibLoaderTests.Obj), ("a.stl", RuntimeCADLoaderTests.Stl), ("b.wav", new byte[4]) }
            .Select(f => { var p = Path.Combine(persistent, f.Item1); File.WriteAllBytes(p, f.Item2); return p; }).ToList();
        FileDragAndDrop.instance.OnFiles(files, default);
        var root = pb_Scene.instance.transform;
        Assert.Equal(files[0], root.GetChild(0).GetComponent<UploadedFile>().fileName);
        Assert.Equal("UploadedModel", root.GetChild(1).name);
        Assert.Equal(0, browser.Sounds.transform.childCount);
        Host.Frame();
        Assert.Equal("b.wav", browser.Sounds.transform.GetChild(0).name);
    }
}
