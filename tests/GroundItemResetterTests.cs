/*
 * Checks that a trigger floor carrying the resetter sends a throwable that lands on it back to
 * where it started. Items that are held are left alone, and so is everything while the user is in
 * the editor.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;
using Xunit;

public class GroundItemResetterTests : Scene
{
    static GameObject Floor()
    {
        var floor = new GameObject("floor");
        floor.AddComponent<BoxCollider>().isTrigger = true;
        floor.AddComponent<GroundItemResetter>();
        return floor;
    }

    [Fact]
    public void ItemOnTheFloorIsBackWhereItStartedWithinHalfASecond()
    {
        Level.SignIn();
        var floor = Floor();
        Host.Frame();
        // Turning the floor off and on again shows the reset still works after the component is
        // re-enabled.
        floor.SetActive(false);
        floor.SetActive(true);
        var item = Level.Throwable("cup", new Vector3(0, 3, 0));
        Host.Frame();
        // Moving the item onto the floor trigger stands in for a fall; within half a second it
        // must be back at (0, 3, 0).
        item.transform.position = Vector3.zero;
        Host.Run(0.5f);
        Assert.True(item.transform.position == new Vector3(0, 3, 0));
    }

    [Fact]
    public void HeldItemsAndItemsInTheEditorStayOnTheFloor()
    {
        var user = Level.SignIn();
        Floor();
        var held = Level.Throwable("held", new Vector3(0, 3, 0));
        Host.Frame();
        // An item attached to a hand must stay where it is put, even on the floor.
        new GameObject("hand").AddComponent<Hand>().AttachObject(held.gameObject);
        held.transform.position = Vector3.zero;
        Host.Run(1);
        Assert.True(held.transform.position == Vector3.zero);

        // With the editor flag set, a free item on the floor is not reset either.
        user.SetEditorBool(true);
        var item = Level.Throwable("cup", new Vector3(0, 3, 0));
        Host.Frame();
        item.transform.position = Vector3.zero;
        Host.Run(1);
        Assert.True(item.transform.position == Vector3.zero);
    }
}
