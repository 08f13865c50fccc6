/*
 * Drives the BlurTheScene overlay. showBlur with a live process turns the canvas on and fades its
 * CanvasGroup in over about half a second, with the blur material's _BumpAmt following alpha. It
 * also steps the speaker icons Sound2 to Sound4 roughly every half second while the process runs.
 * Once the process is gone the icons stay off, and hideBlur fades the group out and then
 * deactivates the canvas.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BlurTheSceneTests : Scene
{
    /// <summary>
    /// Creates an empty object, optionally under parent and inactive; a null parent leaves it at
    /// the scene root.
    /// </summary>
    static GameObject Go(GameObject parent = null, bool on = true)
    {
        var g = new GameObject("g");
        g.transform.SetParent(parent?.transform);
        g.SetActive(on);
        return g;
    }

    [Fact]
    public void ShowFadesInAndAnimatesTheSpeakerWhileTheProcessRunsHideFadesOut()
    {
        var b = Go().AddComponent<BlurTheScene>();
        var cv = b.canvas = Go(null, false);
        var fade = (b.blurImage = Go(cv)).AddComponent<CanvasGroup>();
        (b.blurImage2 = Go(cv)).AddComponent<Image>();
        var bump = (b.blur = Go(cv)).AddComponent<Image>().material;
        var o = b.OtherElements = Go(cv, false);
        GameObject s2 = b.Sound2 = Go(o, false), s3 = b.Sound3 = Go(o, false), s4 = b.Sound4 = Go(o, false);
        b.Command = Go(o).AddComponent<Text>();
        b.Elements = new GameObject[0];
        // A real thirty-second process keeps the speaker animation running; the finally block
        // kills it so the rest of the test sees a finished process.
        var p = Process.Start("sleep", "30");
        try
        {
            b.showBlur(p, "run.py");
            Assert.True(cv.activeSelf && o.activeSelf && s2.activeSelf && !s3.activeSelf && b.Command.text == "run.py");
            Host.Run(0.26f);
            Assert.InRange(fade.alpha, 0.4f, 0.6f);
            // Worked value: at alpha 0.5, _BumpAmt must read 5, since it is alpha times ten to
            // four decimal places.
            Assert.Equal(fade.alpha * 10, bump.GetFloat("_BumpAmt"), 4);
            Host.Run(0.3f);
            Assert.True(fade.alpha == 1 && s3.activeSelf && !s4.activeSelf);
            Host.Run(0.5f);
            Assert.True(s4.activeSelf);
            Host.Run(0.5f);
            // By about 1.56 s all three icons are off together, the step after Sound4.
            Assert.False(s2.activeSelf || s3.activeSelf || s4.activeSelf);
        }
        finally { p.Kill(); p.WaitForExit(); }
        Host.Run(1);
        Assert.False(s2.activeSelf);
        b.hideBlur();
        Assert.False(o.activeSelf);
        Host.Run(0.3f);
        Assert.True(cv.activeSelf && fade.alpha < 0.5f);
        Host.Run(0.3f);
        // About 0.6 s after hideBlur the alpha has reached 0 and the canvas is switched off.
        Assert.True(!cv.activeSelf && fade.alpha == 0);
    }

    [Fact]
    public void EqualiserBarsChangeHeightEveryFrame()
    {
        // The bar is the BlurTheScene's own object, with a RectTransform so that sizeDelta can be
        // watched frame by frame.
        var bar = Go().AddComponent<RectTransform>();
        bar.gameObject.AddComponent<BlurTheScene>().Elements = new[] { bar.gameObject };
        for (int i = 0; i < 5; i++)
        {
            float h = bar.sizeDelta.y;
            Host.Frame();
            Assert.NotEqual(h, bar.sizeDelta.y);
        }
    }
}
