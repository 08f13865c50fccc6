/*
 * Checks a zoom component on scroll-rect content: the mouse wheel scales it toward the pointer,
 * zoom is blocked off the content, while the window is faded or while a dropdown list exists, the
 * content rect is sized from moved children, and the view scrolls near the edge. The setup centers
 * the canvas at 960,540, places a menu image at 100,1000 and starts the content at half scale.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScrollScalerTests : Scene
{
    ScrollScaler s;

    public ScrollScalerTests()
    {
        new GameObject("cam").AddComponent<Camera>();
        var cv = new GameObject("canvas");
        cv.AddComponent<RectTransform>().position = new Vector2(960, 540);
        cv.AddComponent<Canvas>();
        var menu = new GameObject("menu").AddComponent<Image>().transform;
        menu.SetParent(cv.transform);
        menu.position = new Vector2(100, 1000);
        s = new GameObject("content").AddComponent<ScrollScaler>();
        s.transform.SetParent(cv.transform, false);
        s.gameObject.AddComponent<Image>();
        s.window = cv.AddComponent<CanvasGroup>();
        s.scrollRect = cv.AddComponent<ScrollRect>();
        s.transform.localScale = Vector3.one * 0.5f;
        Host.Frame();
    }

    /// <summary>
    /// Moves the pointer once, then for each of n frames sets the wheel delta and advances a frame.
    /// Returns the resulting x scale.
    /// </summary>
    float Wheel(float x, float y, float dy, int n = 1)
    {
        Host.SetMouse(new Vector2(x, y));
        for (int i = 0; i < n; i++) { Host.SetScroll(new Vector2(0, dy)); Host.Frame(); }
        return s.transform.localScale.x;
    }

    [Fact]
    public void WheelOverContentZoomsByStepWithinLimitsTowardsThePointer()
    {
        // One notch up from 0.5 gives 0.6, so each step is 0.1.
        Assert.Equal(0.6f, Wheel(1110, 690, 1), 4);
        var r = s.scrollRect;
        // The pointer sits 150,150 off the canvas center, and this moves the scroll position to
        // 0.7 on both axes.
        Assert.True(new Vector2(r.horizontalNormalizedPosition, r.verticalNormalizedPosition) == new Vector2(.7f, .7f));
        Assert.Equal(0.5f, Wheel(960, 540, -1), 4);
        // Nine steps up from 0.5 would reach 1.4, but the scale stops at 1. Nine steps down from 1
        // would reach 0.1, but it stops at 0.4.
        Assert.Equal(1f, Wheel(960, 540, 1, 9), 4);
        Assert.Equal(0.4f, Wheel(960, 540, -1, 9), 4);
    }

    [Fact]
    public void NothingZoomsOffTheContentOrWhileHiddenOrADropdownIsOpen()
    {
        // Every wheel-up in this case leaves the scale at 0.5: over the menu, off the content,
        // with an object named Dropdown List present, and finally with the window alpha at 0.3.
        Wheel(100, 1000, 1);
        Wheel(1900, 20, 1);
        var d = new GameObject("Dropdown List");
        Wheel(960, 540, 1);
        d.SetActive(false);
        s.window.alpha = 0.3f;
        Assert.Equal(0.5f, Wheel(960, 540, 1));
    }

    [Fact]
    public void ContentRectIsTwiceTheFarthestChangedChildPlusMargin()
    {
        foreach (var p in new[] { new Vector2(800, -300), new Vector2(-100, 50), new Vector2(5000, 0) })
        {
            var c = new GameObject("node").AddComponent<RectTransform>();
            c.SetParent(s.transform, false);
            c.anchoredPosition = p;
            // The child at 5000 is not marked as changed, so it is ignored. The farthest changed
            // child is therefore at 800,-300.
            c.hasChanged = p.x < 5000;
        }
        Host.Frame();
        // 3100 is 2×800 plus 1500, and 2100 is 2×300 plus 1500, so each axis gets a 1500 margin.
        Assert.Equal(new Vector2(3100, 2100), ((RectTransform)s.transform).sizeDelta);
    }

    [Fact]
    public void AutoScrollEasesTwoPercentOnlyWithThePointerOffTheContent()
    {
        s.scrollRect.horizontalNormalizedPosition = 0.5f;
        // With the pointer at x 960 the content is under it and nothing moves. At x 10 the
        // position eases from 0.5 to 0.49, which is two percent of its value.
        foreach (int x in new[] { 960, 10 })
        {
            Host.SetMouse(new Vector2(x, 540));
            s.AutoScroll(new Vector2(10, 540));
        }
        Assert.Equal(0.49f, s.scrollRect.horizontalNormalizedPosition, 4);
    }
}
