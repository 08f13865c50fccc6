/*
 * Keeps, for each file name, a list of tags stored as one newline-joined string, and turns the
 * whole map into bytes and back. GetData writes one line per entry, with the name and the tag text
 * each Base64-encoded and joined by ';'. LoadData replaces the whole map from such bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GILES;
using UnityEngine;
using Application = UnityEngine.Application;
using UnityEngine.Networking;

public class GlobalTagManager : pb_MonoBehaviourSingleton<GlobalTagManager>
{
    /// <summary>
    /// Maps a file name to its tags, each followed by a newline.
    /// </summary>
    private readonly Dictionary<string, string> globalTags = new Dictionary<string, string>();

    public void Save(string fileName, List<string> tags)
    {
        // Every tag ends with a newline; GetTags drops the empty element after the last one. A tag
        // that contains a newline comes back split in two.
        var txt = "";
        foreach (var tag in tags)
        {
            txt += tag + "\n";
        }

        if (globalTags.ContainsKey(fileName)) globalTags[fileName] = txt;
        else globalTags.Add(fileName, txt);
    }

    /// <summary>
    /// An unknown name gives an empty array; "a\nb\n" splits into a, b and an empty string, and the
    /// resize drops the last one.
    /// </summary>
    public string[] GetTags(string fileName)
    {
        var tags = new string[] { };

        if (globalTags.ContainsKey(fileName)) tags = globalTags[fileName].Split('\n');
        if (tags.Length > 0) Array.Resize(ref tags, tags.Length - 1);

        return tags;
    }

    public byte[] GetData()
    {
        var rtn = "";
        // Base64 output never contains ';' or a newline, so the splits in LoadData cannot cut
        // inside an encoded part.
        foreach (var kvp in globalTags)
            rtn += Convert.ToBase64String(Encoding.UTF8.GetBytes(kvp.Key)) + ";" +
                   Convert.ToBase64String(Encoding.UTF8.GetBytes(kvp.Value)) + "\n";
        return Encoding.UTF8.GetBytes(rtn);
    }

    public void LoadData(byte[] data)
    {
        globalTags.Clear();
        var rtnLines = Encoding.UTF8.GetString(data).Split('\n');
        foreach (var rl in rtnLines)
        {
            // Skips the empty piece after the final newline.
            if (string.IsNullOrEmpty(rl))
                continue;
            var bits = rl.Split(';');
            globalTags.Add(Encoding.UTF8.GetString(Convert.FromBase64String(bits[0])),
                Encoding.UTF8.GetString(Convert.FromBase64String(bits[1])));
        }
    }
}
