/*
 * Checks the confirm-and-delete flow for a prefab browser item. Item adds an asset to the browser,
 * hangs a deleter under the new entry and presses delete, which opens the yes/no popup. Click
 * presses a popup button and runs a frame. Yes removes the file and everything tied to its path
 * and reloads the browser; No, or an empty path, changes nothing.
 */
using System.IO;
using GILES.Interface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResourceDeleterTests : Scene
{
    readonly YesNoPopupManager popup;
    readonly pb_PrefabBrowser browser;

    /// <summary>
    /// The popup comes from the yes/no popup tests' helper, so its buttons can be found by name.
    /// </summary>
    public ResourceDeleterTests() { popup = YesNoPopupManagerTests.Popup(); browser = pb_PrefabBrowser.instance; }

    /// A browser item with its asset's TagCloud and the delete button under it; the button pressed.
    ResourceDeleter Item(string path, out GameObject asset)
    {
        asset = new GameObject("model");
        asset.AddComponent<TagCloud>().filePath = path;
        browser.AddGameObject(asset, pb_PrefabBrowser.LoadPanel.Models, path, false);
        var deleter = new GameObject("delete").AddComponent<ResourceDeleter>();
        // The browser's last child is the entry just added, so the deleter sits under that item.
        deleter.transform.SetParent(browser.transform.GetChild(browser.transform.childCount - 1));
        deleter.Delete();
        return deleter;
    }

    void Click(string button)
    {
        YesNoPopupManagerTests.Get<Button>(popup, button).onClick.Invoke();
        Host.Frame();
    }

    /// <summary>
    /// Includes inactive entries in the count.
    /// </summary>
    int Items => browser.GetComponentsInChildren<pb_PrefabBrowserItemButton>(true).Length;

    [Fact]
    public void YesDeletesTheFileItsTagCloudsTheEntryTheAssetAndTheButtonThenReloads()
    {
        var path = Path.Combine(streaming, "model.obj");
        File.WriteAllText(path, "");
        // A TagCloud with no matching path must survive the delete.
        var other = new GameObject("other").AddComponent<TagCloud>();
        // The browser's current Sounds object is kept so its destruction shows that the browser
        // was reloaded.
        var sounds = browser.Sounds;
        var item = Item(path, out var asset).transform.parent;
        // An inactive copy of the asset carries the same TagCloud path and must be destroyed too.
        var copy = Object.Instantiate(asset);
        copy.SetActive(false);

        Click("yesButton");

        Assert.False(File.Exists(path) || asset || copy || item || sounds);
        Assert.True(other && Items == 0);
    }

    [Fact]
    public void NoOrAnEmptyPathLeavesTheItemAlone()
    {
        var path = Path.Combine(streaming, "model.obj");
        File.WriteAllText(path, "");
        var deleter = Item(path, out var asset);
        Click("noButton");
        // An empty path with Yes leaves this asset in place, so both items remain.
        Item("", out var emptyAsset);
        Click("yesButton");

        Assert.True(File.Exists(path) && asset && deleter && emptyAsset);
        Assert.Equal(2, Items);
    }
}
