/*
 * Checks that the tag store returns exactly the tags saved for each file path. A path saved with
 * no tags, or never saved, gives an empty list. Loading one store's exported data into another
 * store replaces that store's earlier entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GlobalTagManagerTests : Scene
{
    static GlobalTagManager Manager() => new GameObject("tags").AddComponent<GlobalTagManager>();

    [Fact]
    public void GetTagsGivesExactlyTheSavedTagsAndNoneForAnUnknownFile()
    {
        var m = Manager();
        m.Save("a.obj", new List<string> { "bolt", "M8 nut" });
        m.Save("b.obj", new List<string>());

        Assert.Equal(new[] { "bolt", "M8 nut" }, m.GetTags("a.obj"));
        Assert.Empty(m.GetTags("b.obj"));
        Assert.Empty(m.GetTags("c.obj"));
    }

    [Fact]
    public void LoadDataOfGetDataGivesTheSameTagsBackAndReplacesWhatWasThere()
    {
        var m = Manager();
        // The path and the tags hold semicolons and newlines, so the export and load must carry
        // such characters through unchanged.
        string odd = "parts;v2\nfinal.obj";
        m.Save(odd, new List<string> { "a;b", "two\nlines" });
        var fresh = Manager();
        fresh.Save("old.obj", new List<string> { "o" });

        fresh.LoadData(m.GetData());

        Assert.Equal(m.GetTags(odd), fresh.GetTags(odd));
        Assert.Empty(fresh.GetTags("old.obj"));
    }
}
