/*
 * Macro's helpers share no state except the translation table. T reads translations.json from the
 * program's base directory on its first call and then answers from memory, picking the string at
 * LanguageSelector's selected index. Resize resamples a texture into the same object, and the two
 * material helpers change each given material in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Small shared helpers: translations, texture resizing, clamping and material fading.
/// </summary>
public static class Macro
{
    /// <summary>
    /// Null until the first T call; the file is read only once, so later edits to it are not seen.
    /// </summary>
    static Dictionary<string, string[]> translations;

    /// <summary>
    /// The key in the selected language from translations.json ([Hungarian, English] per key), or the key itself.
    /// </summary>
    public static string T(string key)
    {
        if (translations == null)
            translations = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "translations.json")));
        int lang = LanguageSelector.Instance.selectedLang;
        // Falls back to the key itself when the key is null or missing, or when the entry has too
        // few strings: with English selected (1), an entry of ["alma"] returns the key.
        return key != null && translations.TryGetValue(key, out string[] t) && lang >= 0 && lang < t.Length ? t[lang] : key;
    }

    /// <summary>
    /// Resizes the texture in place (bilinear sampling) and returns it.
    /// </summary>
    public static Texture2D Resize(Texture2D texture, int width, int height, bool mipmap = true, FilterMode filter = FilterMode.Bilinear)
    {
        int w = texture.width, h = texture.height;
        Color[] src = texture.GetPixels();
        var dst = new Color[width * height];
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
            {
                // Maps each target pixel's centre onto the source: shrinking 4 pixels wide to 2, x
                // = 0 gives u = 0.5 * 4 / 2 - 0.5 = 0.5, halfway between source pixels 0 and 1.
                float u = (x + 0.5f) * w / width - 0.5f, v = (y + 0.5f) * h / height - 0.5f;
                int x0 = Mathf.Clamp(Mathf.FloorToInt(u), 0, w - 1), y0 = Mathf.Clamp(Mathf.FloorToInt(v), 0, h - 1);
                // At the last row or column both neighbours are the same pixel, so edges repeat
                // instead of reading past the array.
                int x1 = Mathf.Min(x0 + 1, w - 1), y1 = Mathf.Min(y0 + 1, h - 1);
                float fx = Mathf.Clamp01(u - x0), fy = Mathf.Clamp01(v - y0);
                dst[y * width + x] = Color.Lerp(Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], fx),
                    Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], fx), fy);
            }
        // The source pixels were already copied into src, so the old contents can be dropped here.
        texture.Reinitialize(width, height);
        texture.filterMode = filter;
        texture.SetPixels(dst);
        texture.Apply(mipmap);
        return texture;
    }

    public static float MinMaxClamp(float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }

    public static void SetMaterialAlpha(Material[] materials, float alpha)
    {
        foreach (Material m in materials)
        {
            Color c = m.color;
            c.a = alpha;
            m.color = c;
        }
    }

    /// <summary>
    /// Switches the materials to the Standard shader's fade (alpha blended, transparent queue) mode.
    /// </summary>
    public static void ChangeMaterialsModeToFadeMode(Material[] materials)
    {
        foreach (Material m in materials)
        {
            m.SetFloat("_Mode", 2);
            m.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            m.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            m.SetInt("_ZWrite", 0);
            m.DisableKeyword("_ALPHATEST_ON");
            m.EnableKeyword("_ALPHABLEND_ON");
            m.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            // 3000 is Unity's Transparent queue, drawn after opaque geometry.
            m.renderQueue = 3000;
        }
    }
}
