/*
 * Checks hover highlighting. While the pointer is over a row with an action name, the node of that
 * name turns light blue. Moving onto a row with no name turns it white again.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowSelectionTests : Scene
{
    /// <summary>
    /// Makes a 100 by 20 row centered at x 50 and the given height. The Image lets the pointer hit
    /// it.
    /// </summary>
    static ShowSelection Row(Transform canvas, float y, string action)
    {
        var row = new GameObject("row");
        var rt = row.AddComponent<RectTransform>();
        rt.SetParent(canvas);
        rt.sizeDelta = new Vector2(100, 20);
        rt.position = new Vector3(50, y, 0);
        row.AddComponent<Image>();
        var s = row.AddComponent<ShowSelection>();
        s.actionName = action;
        return s;
    }

    [Fact]
    public void HoveringARowHighlightsItsActionsNodeUntilThePointerMovesToARowWithoutName()
    {
        var node = Level.Node<ActionObject>("weld").GetComponent<Image>();
        var canvas = new GameObject("canvas").AddComponent<Canvas>().transform;
        Row(canvas, 10, "weld");
        Row(canvas, 50, null);

        Host.SetMouse(new Vector3(50, 10, 0));
        Host.Frame();
        Assert.Equal(new Color(0.5f, 0.8f, 1f), node.color);

        Host.SetMouse(new Vector3(50, 50, 0));
        Host.Frame();
        Assert.Equal(Color.white, node.color);
    }
}
