/*
 * Checks a marquee on a label. Text longer than twelve characters shows a twelve-character window
 * that shifts one character every sixty frames, shrinks at the end, goes empty and then restarts.
 * Shorter text stays as it is, and the component removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScrollingTextTests : Scene
{
    static Text Label(string text)
    {
        var t = new GameObject("label").AddComponent<Text>();
        t.text = text;
        t.gameObject.AddComponent<ScrollingText>().label = t;
        return t;
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }

    [Fact]
    public void LongLabelShowsTwelveCharactersMovingOneEverySixtyFramesThenRestarts()
    {
        var t = Label("ABCDEFGHIJKLMNOP");
        Frames(60);
        Assert.Equal("ABCDEFGHIJKL", t.text);
        Frames(59);
        Assert.Equal("ABCDEFGHIJKL", t.text);
        Frames(1);
        Assert.Equal("BCDEFGHIJKLM", t.text);
        // Fourteen more shifts after the first move the window start to index 15, where only "P"
        // is left.
        Frames(14 * 60);
        Assert.Equal("P", t.text);
        Frames(60);
        Assert.Equal("", t.text);
        Frames(60);
        Assert.Equal("ABCDEFGHIJKL", t.text);
    }

    [Fact]
    public void ShortLabelStaysAndTheComponentGoes()
    {
        var t = Label("Twelve chars");
        Frames(60);
        Assert.Equal("Twelve chars", t.text);
        // Unity's null check reports the removed component as null.
        Assert.Null(t.GetComponent<ScrollingText>());
    }
}
