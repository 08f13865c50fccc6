/*
 * Checks that the Zipper singleton compresses a file into a zip beside it and restores it on
 * decompression, and that a missing file is reported on the error output instead of throwing.
 */
using System;
using System.IO;
using GILES;
using Xunit;

public class ZipperTests : Scene
{
    static Zipper Z => pb_MonoBehaviourSingleton<Zipper>.instance;

    [Fact]
    public void CompressThenDecompressGivesTheFileBackBesideTheZip()
    {
        var dir = Directory.CreateDirectory(Path.Combine(streaming, "models")).FullName;
        var file = Path.Combine(dir, "cube.obj");
        File.WriteAllText(file, "v 0 0 0\nf 1 1 1");

        Z.Compress(file);
        File.Delete(file);
        Z.Decompress(file + ".zip");

        // The folder holds the zip and the restored file, with the same text as before.
        Assert.Equal(2, Directory.GetFiles(dir).Length);
        Assert.Equal("v 0 0 0\nf 1 1 1", File.ReadAllText(file));
    }

    [Fact]
    public void CompressingAMissingFileIsLoggedNotThrown()
    {
        var err = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        Z.Compress(Path.Combine(streaming, "gone.obj"));
        Console.SetError(err);
        Assert.Contains("Error: Exception during processing System.IO.FileNotFoundException", log.ToString());
    }
}
