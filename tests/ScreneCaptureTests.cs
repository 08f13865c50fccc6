/*
 * Checks a capture component that sizes its raw image to a quarter of a stage object and derives a
 * refresh delay from recent frame times. Each case builds an 800 by 400 stage and a capture object
 * that has a rect, a box collider and a raw image.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreneCaptureTests : Scene
{
    ScreneCapture s;

    public ScreneCaptureTests()
    {
        var stage = new GameObject("StageManager").AddComponent<RectTransform>();
        stage.sizeDelta = new Vector2(800, 400);
        var go = new GameObject("capture");
        go.AddComponent<RectTransform>();
        go.AddComponent<BoxCollider>();
        s = go.AddComponent<ScreneCapture>();
        s.rawImage = go.AddComponent<RawImage>();
        s.StageManager = stage.gameObject;
    }

    /// <summary>
    /// Advances the given number of fast frames at 1/64 s, then slow frames at 1/16 s, runs Start,
    /// and reads the private refreshDelay through reflection. The flags value 36 combines Instance
    /// and NonPublic.
    /// </summary>
    float Step(int fast, int slow)
    {
        for (int k = 0; k < fast + slow; k++) Host.Frame(k < fast ? 1f / 64 : 1f / 16);
        s.Start();
        return (float)typeof(ScreneCapture).GetField("refreshDelay", (System.Reflection.BindingFlags)36).GetValue(s);
    }

    [Fact]
    public void ImageResizeTakesAQuarterOfTheStageAndFitsTheCollider()
    {
        s.ImageResize();
        Assert.Equal(new Vector2(200, 100), ((RectTransform)s.transform).sizeDelta);
        var b = s.GetComponent<BoxCollider>();
        // The collider takes the image's 200 by 100 size with a very thin depth, and its center is
        // half that size.
        Assert.Equal((new Vector3(200, 100, 0.000001f), new Vector3(100, 50, 0)), (b.size, b.center));
    }

    [Fact]
    public void RefreshLogsTheMissingWindowsLibraryAndTheDelayFollowsTheLastTenFramesRate()
    {
        var err = new StringWriter();
        var was = Console.Error;
        Console.SetError(err);
        Assert.Equal(0.98f, Step(10, 0), 4);
        Console.SetError(was);
        Assert.Contains("user32", err.ToString());
        // Frames add up across calls, so this window of the last ten frames holds 4 fast and 6
        // slow frames, which gives 1. The next call's window holds 5 of each, which gives 0.98
        // again.
        Assert.Equal(1f, Step(10, 6), 4);
        Assert.Equal(0.98f, Step(5, 5), 4);
    }
}
