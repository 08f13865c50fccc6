/*
 * Compresses one file into a ".zip" next to it and extracts a zip into its own folder, using
 * SharpZipLib. The two inspector buttons run these methods on fixed local paths.
 */
using System;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using NaughtyAttributes;
using UnityEngine.UI;
using GILES;

public class Zipper : pb_MonoBehaviourSingleton<Zipper>
{

    public void Compress(string file)
    {
        try
        {
            // The archive holds exactly one entry, named after the source file without its folder.
            using (var s = new ZipOutputStream(File.Create(file + ".zip")))
            {

                s.SetLevel(8); // 0 - store only to 9 - means best compression

                byte[] buffer = new byte[4096];

                // ReSharper disable once UseObjectOrCollectionInitializer
                var entry = new ZipEntry(Path.GetFileName(file));
                entry.DateTime = DateTime.Now;
                s.PutNextEntry(entry);
                {
                    using (var fileStream = File.OpenRead(file))
                    {
                        int sourceBytes;
                        // Copies in 4096-byte blocks until Read returns 0; the final Write of zero
                        // bytes adds nothing.
                        do
                        {
                            sourceBytes = fileStream.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, sourceBytes);
                        } while (sourceBytes > 0);
                    }
                }
                s.Finish();
                s.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogError($"Exception during processing {e}");
        }
    }

    public void Decompress(string file)
    {
        var fz = new FastZip();
        // Extracts into the directory that holds the zip file.
        fz.ExtractZip(file,Path.GetDirectoryName(file),null);
    }

    [Button]
    private void CompressTest()
    {
        string path = @"E:\Munka\vrtanoda\Assets\StreamingAssets\cube.fbx";
        Compress(path);
    }

    [Button]
    private void DecompressTest()
    {
        string path = @"E:\Munka\vrtanoda\Assets\StreamingAssets\cube.fbx.zip";
        Decompress(path);
    }

}
