/*
 * Holds textures by name for the whole session: a 128 by 128 copy added through AddTexture, and a
 * full-size copy read on demand from the pictures folder in streaming assets. The first instance
 * to start becomes the static instance and survives scene loads; later instances destroy their own
 * object. Every lookup strips "(Clone)" and trims the name, so an object and its clone find the
 * same entry.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Networking;
using Application = UnityEngine.Application;

public class GlobalTextureHolder : MonoBehaviour
{
    public static GlobalTextureHolder instance;

    /// <summary>
    /// Full-size textures, filled lazily by GetFullRes.
    /// </summary>
    private Dictionary<string, Texture2D> FullRes;
    /// <summary>
    /// Reduced copies filled by AddTexture; HasTexture checks only this map.
    /// </summary>
    private Dictionary<string, Texture2D> LowRes;

    [SerializeField]
    [ReadOnly]
    private int numOfPictures = 0;

    /// <summary>
    /// The maps are created here, so the other methods must not be called before Start runs.
    /// </summary>
    void Start()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        FullRes = new Dictionary<string, Texture2D>();
        LowRes = new Dictionary<string, Texture2D>();
    }

    public void AddTexture(string filename, Texture2D texture)
    {
        // for some reason we got the object's name too
        filename = filename.Replace("(Clone)", "").Trim();

        // If the name is already in either map, the incoming texture is destroyed and not stored.
        if (FullRes.ContainsKey(filename) || LowRes.ContainsKey(filename))
        {
            Destroy(texture);
            Debug.LogWarning(filename + " already in dicionary! destroying!");
            return;
        }

        // Works on a copy, so when the add succeeds the caller keeps its own texture at its own
        // size.
        var localTexture = new Texture2D(texture.width, texture.height);
        localTexture.SetPixels(texture.GetPixels());
        localTexture.Apply();
        Macro.Resize(localTexture, 128, 128, true, FilterMode.Bilinear);
        LowRes.Add(filename, localTexture);
        numOfPictures++;
    }

    public bool HasTexture(string filename)
    {
        // The lookups strip "(Clone)" without its leading space and trim, as AddTexture does.
        filename = filename.Replace("(Clone)", "").Trim();
        return LowRes.ContainsKey(filename);
    }

    public Texture2D GetFullRes(string filename)
    {
        filename = filename.Replace("(Clone)", "").Trim();
        if (FullRes.ContainsKey(filename))
        {
            Debug.Log("[GlobalTextureHolder] GetFullRes called on: " + filename + " size X: " + FullRes[filename].width);
            return FullRes[filename];
        }

        // On a cache miss, reads the image file by name. LoadImage resizes the 1 by 1 placeholder
        // to the image's size, and the result is cached for later calls.
        if (System.IO.File.Exists(System.IO.Path.Combine(Application.streamingAssetsPath, "pictures", filename)))
        {
            Debug.Log("[GlobalTextureHolder] GetFullRes called on: " + filename);
            byte[] bytes = System.IO.File.ReadAllBytes(System.IO.Path.Combine(Application.streamingAssetsPath, "pictures", filename));

            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(bytes);
            FullRes.Add(filename, tex);

            return tex;
        }
        
        // Reached when the texture is neither cached nor on disk.
        Debug.LogWarning("GetFullRes returns with NULL!");
        return null;
    }

    public Texture2D GetLowRes(string filename)
    {
        filename = filename.Replace("(Clone)", "").Trim();
        if (LowRes.ContainsKey(filename))
        {
            return LowRes[filename];
        }

        return null;
    }
}
