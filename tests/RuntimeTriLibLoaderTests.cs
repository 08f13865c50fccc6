/*
 * Checks the model loader on OBJ data and zipped OBJ data. Each loaded model appears as a child of
 * the scene root or of a given parent, with a browser entry. The model carries its saved tags,
 * file data, name, convex colliders and a default texture. Its global flag is held both on the
 * model and on the browser entry. It also checks the global/local question and the error popup for
 * unreadable files.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using GILES;
using GILES.Interface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuntimeTriLibLoaderTests : Scene
{
    /// <summary>
    /// The smallest OBJ: three vertices and one face.
    /// </summary>
    const string ObjSrc = "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3";
    internal static readonly byte[] Obj = Encoding.ASCII.GetBytes(ObjSrc);
    readonly RuntimeTriLibLoader loader;

    public RuntimeTriLibLoaderTests() => loader = new GameObject().AddComponent<RuntimeTriLibLoader>();

    static GameObject Got(int i) => pb_Scene.instance.transform.GetChild(i).gameObject;

    /// <summary>
    /// The browser item whose asset is the given object, or null if there is none.
    /// </summary>
    static pb_PrefabBrowserItemButton Item(GameObject go) =>
        pb_PrefabBrowser.instance.GetComponentsInChildren<pb_PrefabBrowserItemButton>().SingleOrDefault(i => i.asset == go);

    /// <summary>
    /// The global flag from the model's UploadedFile paired with the flag on its browser item,
    /// which must agree.
    /// </summary>
    static (bool, bool) Global(GameObject go) => (go.GetComponent<UploadedFile>().global, Item(go).global);

    [Fact]
    public void ObjOrZipLoadsAsTaggedNamedModelWithTexturesAndColliders()
    {
        const string path = "C:\\m\\part.obj";
        // Tags saved under the full path are attached to the model loaded from that path.
        GlobalTagManager.instance.Save(path, new List<string> { "bolt" });
        loader.LoadFromMemory(Obj, path);
        var w = new GameObject();
        // With these extra arguments the zipped model goes under w, is named after the archive and
        // is marked global in both places.
        loader.LoadFromMemory(RuntimeCADLoaderTests.Zip(("m/x.obj", ObjSrc)), "C:\\kit.zip", w, false, true);
        loader.useAdvancedColliderGeneration = true;
        // With advanced collider generation, the mesh gets a VHACD component and no Collider on
        // that object.
        loader.LoadFromMemory(Obj, "v.obj");
        var go = Got(0);
        var uf = go.GetComponent<UploadedFile>();
        Assert.Equal(("part.obj", "bolt", Obj, path, (false, false)),
            (go.name, go.GetComponent<TagCloud>().tags.Single(), uf.modelData, uf.fileName, Global(go)));
        var part = go.transform.GetChild(0);
        Assert.True(go.GetComponent<RenameObject>() && part.GetComponent<MeshCollider>().convex);
        // The mesh is textured with 2k_white.
        Assert.Equal("2k_white", part.GetComponent<MeshRenderer>().material.mainTexture.name);
        go = w.transform.GetChild(0).gameObject;
        Assert.Equal(("kit.zip", (true, true)), (go.name, Global(go)));
        Assert.False(Got(1).GetComponentInChildren<VHACD>().GetComponent<Collider>());
    }

    [Fact]
    public void SingleModelAsksGlobalOrLocalBrowserEntryFollows()
    {
        var m = new GameObject().AddComponent<YesNoPopupManager>();
        var t = m.gameObject.AddComponent<Text>();
        var b = new[] { 0, 1 }.Select(_ => new GameObject().AddComponent<Text>().gameObject.AddComponent<Button>()).ToArray();
        // Fills the popup's private instance fields in the order GetFields returns them: two
        // texts, the first button, the second button and the text's object.
        foreach (var (fi, o) in typeof(YesNoPopupManager).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Zip(new object[] { t, t, b[0], b[1], t.gameObject }))
            fi.SetValue(m, o);
        // The true argument makes the loader ask; the first button marks the model global, and the
        // second marks the next one local.
        loader.LoadFromMemory(Obj, "a.obj", null, true);
        b[0].onClick.Invoke();
        loader.LoadFromMemory(Obj, "b.obj", null, true);
        b[1].onClick.Invoke();
        Assert.Equal(((true, true), (false, false)), (Global(Got(0)), Global(Got(1))));
    }

    [Fact]
    public void UnreadableFileErrorPopupUnlessMainLoading()
    {
        var pm = PopupManager.instance;
        // While main loading is on, an unreadable file shows no popup; once it is off, the same
        // failure reports "Error loading file".
        LoadingManager.instance.MainLoading = true;
        loader.LoadFromMemory(new byte[9], "x.obj");
        Assert.Null(pm.GetComponentInChildren<Text>());
        LoadingManager.instance.MainLoading = false;
        loader.LoadFromMemory(new byte[9], "x.zip");
        Assert.Equal("Error loading file", pm.GetComponentInChildren<Text>().text);
    }
}
