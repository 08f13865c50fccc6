#pragma warning disable SYSLIB0050
using System.Runtime.Serialization;
using GILES;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowHideActionTests : Scene
{
    static ShowHideAction Node()
    {
        var node = Level.Node<ShowHideAction>("showhide");
        node.canvasSelectorName = "Canvas_selector"; // the prefab's value
        node.gop = Level.Slot(node);
        node.title = node.gameObject.AddComponent<Text>();
        return node;
    }

    [Fact]
    public void EditorSelectionLendsTheHierarchyAndTakesTheSelectedObject()
    {
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        var hierarchy = new GameObject("Hierarchy").transform;
        hierarchy.SetParent(canvas.transform);
        var node = Node();
        node.transform.SetParent(canvas.transform);
        var selector = new GameObject("Canvas_selector").AddComponent<Canvas>();
        var ok = new GameObject("ok").AddComponent<Button>();
        var cancel = new GameObject("cancel").AddComponent<Button>();
        ok.transform.SetParent(selector.transform);
        cancel.transform.SetParent(selector.transform);
        var box = Level.Box();

        // Starting the selection moves the hierarchy under the selector canvas, disables the main
        // canvas and clears the handle tool.
        node.TriggerSelection();
        Assert.Equal(selector.transform, hierarchy.parent);
        Assert.False(canvas.enabled);
        Assert.Equal(Tool.None, pb_SelectionHandle.instance.tool);
        pb_Selection.SetSelection(box);
        // Cancel restores the canvas, hierarchy and tool. The ok click after it then picks
        // nothing, so selectedGO stays null.
        cancel.onClick.Invoke();
        ok.onClick.Invoke();
        Assert.Equal(canvas.transform, hierarchy.parent);
        Assert.True(canvas.enabled && !selector.enabled);
        Assert.Equal(Tool.Position, pb_SelectionHandle.instance.tool);
        Assert.Null(node.selectedGO);

        // In the second round ok takes the box: the hierarchy returns, the editor selection is
        // cleared, and the dropped-object label shows the box's name.
        node.TriggerSelection();
        pb_Selection.SetSelection(box);
        ok.onClick.Invoke();
        Assert.Equal(canvas.transform, hierarchy.parent);
        Assert.Null(pb_Selection.activeGameObject);
        Assert.Equal("box", node.GetComponentInChildren<ObjectDroppedEvent>().NameText.text);
    }

    [Fact]
    public void ShowToggleHidesOnTriggerAndRestoreGivesBackTheRecordedState()
    {
        var node = Node();
        var box = Level.Box();
        string hash = box.GetComponent<HashHolder>().Hash;
        node.SetGameObject(hash);

        // True selects hide mode, and the title switches to that mode's text.
        node.OnValueChanged(true);
        Assert.Equal("Elrejtés", node.title.text);
        box.SetActive(false);
        // Nothing has been recorded yet, so restoring leaves the box as it was.
        node.RestoreOriginalState();
        Assert.False(box.activeSelf);
        box.SetActive(true);
        // SetActualState applies the mode and records the prior state. Here the box is hidden, and
        // the following trigger hides it again.
        node.SetActualState();
        Assert.False(box.activeSelf);
        node.RestoreOriginalState();
        node.Triggered(node.GetInput(0));
        Assert.False(box.activeSelf);

        node.OnValueChanged(false);
        Assert.Equal("Megjelenítés", node.title.text);
        node.SetActualState();
        Assert.True(box.activeSelf);
        // Restore returns the box to the inactive state recorded when SetActualState ran in show
        // mode.
        node.RestoreOriginalState();
        Assert.False(box.activeSelf);
        node.Triggered(node.GetInput(0));
        Assert.True(box.activeSelf);

        // A round trip through SerializationInfo keeps the show flag and the target hash.
        var info = new SerializationInfo(typeof(ShowHideAction), new FormatterConverter());
        node.GetObjectData(info, default);
        var loaded = new ShowHideAction(info, default);
        Assert.False(loaded.Show);
        Assert.Equal(hash, loaded.selectedHash);

        // With the target destroyed, applying and restoring must run without an exception.
        node.selectedHash = hash;
        Object.DestroyImmediate(box);
        node.SetActualState();
        node.RestoreOriginalState();
    }
}
