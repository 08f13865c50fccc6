/*
 * On its first frame, GazePickupHelper picks up the two HackedHand objects by their mask names. On
 * later frames it passes its current target to every ModelRenderer in the scene. When a second
 * helper appears, it removes only its own component, so its GameObject and the first instance
 * remain.
 */
using UnityEngine;
using ViveHandTracking;
using Xunit;

public class GazePickupHelperTests : Scene
{
    [Fact]
    public void GazeTargetReachesEveryHandRendererEachPhysicsFrame()
    {
        var left = new GameObject("LeftHandModelMask").AddComponent<HackedHand>();
        var right = new GameObject("RightHandModelMask").AddComponent<HackedHand>();
        var renderers = new[] { new GameObject("l").AddComponent<ModelRenderer>(), new GameObject("r").AddComponent<ModelRenderer>() };
        var gaze = new GameObject("gaze").AddComponent<GazePickupHelper>();
        Host.Frame();
        Assert.Same(left, gaze.htLeft);
        Assert.Same(right, gaze.htRight);

        var box = Level.Box();
        GazePickupHelper.instance.target = box;
        Host.Frame();
        Assert.All(renderers, r => Assert.Same(box, r.gazeTarget));
    }

    [Fact]
    public void SecondHelperRemovesOnlyItself()
    {
        var first = new GameObject("gaze").AddComponent<GazePickupHelper>();
        var second = new GameObject("gaze2").AddComponent<GazePickupHelper>();
        Host.Frame();
        // second == null is true because the component was destroyed; Find still returns gaze2,
        // showing the GameObject was kept.
        Assert.True(second == null && GameObject.Find("gaze2"));
        Assert.Same(first, GazePickupHelper.instance);
    }
}
