/*
 * Covers CheckAction in the editor and at play time. The first test opens the object selector from
 * the editor canvas, picks a box and confirms with the ok button, which restores the editor canvas
 * and shows the box's name. It then checks how typed times are shown and stored, and that the time
 * and selected hash survive serialization. The second test starts the action, fades the selected
 * object's material as a highlight, and counts the watch time down only while the gaze rests on
 * that object. When the count finishes, the material is restored and the next node fires.
 */
#pragma warning disable SYSLIB0050
using System.Runtime.Serialization;
using GILES;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CheckActionTests : Scene
{
    [Fact]
    public void EditorSelectionSetsTheObjectAndTypedTimeIsSavedAsSeconds()
    {
        var editor = new GameObject("Canvas").AddComponent<Canvas>();
        var check = Level.Node<CheckAction>("check");
        check.transform.SetParent(editor.transform);
        check.canvasSelectorName = "Canvas_selector"; // the prefab's values
        check.gop = Level.Slot(check);
        check.inputTime = check.gameObject.AddComponent<InputField>();
        var selector = new GameObject("Canvas_selector").AddComponent<Canvas>();
        selector.enabled = false;
        var ok = new GameObject("ok").AddComponent<Button>();
        ok.transform.SetParent(selector.transform);
        var box = Level.Box();

        // The selector is found by canvasSelectorName, and its child button named ok confirms
        // whatever pb_Selection holds at that moment.
        check.TriggerSelection();
        Assert.True(selector.enabled && !editor.enabled);
        pb_Selection.SetSelection(box);
        ok.onClick.Invoke();
        Assert.True(editor.enabled && !selector.enabled);
        Assert.Equal("box", check.GetComponentInChildren<ObjectDroppedEvent>().NameText.text);

        // "1:30" is redisplayed as "01:30.00", and entering that text again stores 90 seconds;
        // empty text gives 0, and "2,5" reads as 2.5 with a comma decimal.
        check.InputEnded("1:30");
        Assert.Equal("01:30.00", check.inputTime.text);
        check.InputEnded(check.inputTime.text);
        Assert.Equal(90, check.timeToWatch);
        check.InputEnded("");
        Assert.Equal(0, check.timeToWatch);
        check.InputEnded("2,5");
        Assert.Equal(2.5f, check.timeToWatch);

        var info = new SerializationInfo(typeof(CheckAction), new FormatterConverter());
        check.GetObjectData(info, default);
        var loaded = new CheckAction(info, default);
        Assert.Equal(2.5f, loaded.timeToWatch);
        Assert.Equal(box.GetComponent<HashHolder>().Hash, loaded.selectedHash);
    }

    [Fact]
    public void GazeCountsDownOnlyWhileOnTheObjectThenRestoresAndFires()
    {
        var check = Level.Node<CheckAction>("check");
        var next = Level.Node<ActionObject>("next");
        Level.Connect(check, 0, next, 0);
        var box = Level.Box();
        check.selectedHash = box.GetComponent<HashHolder>().Hash;
        check.timeToWatch = 2;
        var gaze = Level.Gaze();
        Level.SignIn();
        // Reads the box's shared material, which the highlight changes in place.
        Material Mat() => box.GetComponent<MeshRenderer>().sharedMaterial;

        // The action is triggered through its own first input; one frame later the Highlighter
        // exists and the box's alpha has dropped to 0.25.
        check.Triggered(check.GetInput(0));
        Host.Frame();
        Assert.NotNull(GameObject.Find("Highlighter"));
        Assert.Equal(0.25f, Mat().color.a);

        gaze.target = box;
        Host.Run(1);
        gaze.target = null;
        Host.Run(3);
        // 0.625 is halfway from 0.25 to 1, matching one of the two seconds watched; the three
        // seconds without gaze neither advance it nor fire the next node.
        Assert.Equal(0.625f, Mat().color.a, 2);
        Assert.NotEqual(Color.yellow, next.statusImg.color);

        gaze.target = box;
        // Another 1.1 s of gaze completes the two seconds, so the next node turns yellow and the
        // highlight is removed.
        Host.Run(1.1f);
        Assert.Equal(Color.yellow, next.statusImg.color);
        Assert.Null(GameObject.Find("Highlighter"));
        Assert.True(Mat().color.a >= 1);
        Assert.Equal(2000, Mat().renderQueue);
        // timeToWatch still reads 2, so the countdown does not consume the configured value.
        Assert.Equal(2, check.timeToWatch);
    }
}
