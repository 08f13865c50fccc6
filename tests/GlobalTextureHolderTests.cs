/*
 * Checks how textures are held and looked up by object name, ignoring a "(Clone)" or " (Clone)"
 * suffix. Low-res copies are made when a texture is added. Full-res pictures are loaded from the
 * pictures folder under streaming assets and kept after the first load. Warnings go to standard
 * error, which each test captures into a buffer and restores on dispose.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GlobalTextureHolderTests : Scene, IDisposable
{
    readonly GlobalTextureHolder h;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter err = Console.Error;

    public GlobalTextureHolderTests()
    {
        h = new GameObject("textures").AddComponent<GlobalTextureHolder>();
        Host.Frame();
        // Standard error is redirected after setup so the log holds only warnings written during
        // the test itself.
        Console.SetError(log);
    }

    [Fact]
    public void AddTextureKeepsA128CopyFoundByCloneNamesAndDestroysADuplicate()
    {
        var tex = new Texture2D(4, 2);
        var px = new Color[8];
        px[3] = Color.red;
        tex.SetPixels(px);
        h.AddTexture("Cube(Clone)", tex);
        h.AddTexture("Ball (Clone)", new Texture2D(2, 2));
        var again = new Texture2D(2, 2);
        // "Cube" matches the key already held for "Cube(Clone)", so this texture counts as a
        // duplicate: it is destroyed and a warning is written.
        h.AddTexture("Cube", again);
        Host.Frame();

        // The texture passed in keeps its 4×2 size and pixels, so the 128×128 low-res texture must
        // be a separate copy.
        Assert.Equal((4, 2), (tex.width, tex.height));
        Assert.Equal(px, tex.GetPixels());
        var low = h.GetLowRes("Cube (Clone)");
        Assert.Equal((128, 128), (low.width, low.height));
        Assert.True(h.HasTexture("Ball(Clone)") && !h.HasTexture("Box") && !again);
        Assert.Contains("Warning: Cube already", log.ToString());
    }

    [Fact]
    public void GetFullResLoadsThePictureOnceAtItsSizeAndIsNullForAMissingFile()
    {
        var dir = Directory.CreateDirectory(Path.Combine(streaming, "pictures")).FullName;
        File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources", "2k_white.png"), Path.Combine(dir, "white.png"));

        var full = h.GetFullRes("white.png(Clone)");
        Assert.Equal((4, 4, Color.white), (full.width, full.height, full.GetPixel(1, 1)));
        // Asking again by the bare name gives the very same instance, so the first load was kept
        // rather than repeated.
        Assert.Same(full, h.GetFullRes("white.png"));
        Assert.Null(h.GetFullRes("gone.png"));
        Assert.Contains("Warning: GetFullRes returns with NULL", log.ToString());
    }

    /// <summary>
    /// This hides the base Dispose, so the real error stream is put back before the scene is torn
    /// down.
    /// </summary>
    public new void Dispose()
    {
        Console.SetError(err);
        base.Dispose();
    }
}
