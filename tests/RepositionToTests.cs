/*
 * Checks that Reposition moves an object onto its drop point and resets the IK helper. FixOnPickup
 * records how far the object has moved from the drop point. LevelReset drops the object from the
 * hand and returns it to a position captured one frame after Start.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;
using Xunit;

public class RepositionToTests : Scene
{
    [Fact]
    public void RepositionPutsTheObjectOnTheDropPointAndPickupRecordsTheIKOffset()
    {
        var part = Level.Throwable("part", new Vector3(5, 0, 0)).transform;
        var rep = part.gameObject.AddComponent<RepositionTo>();
        rep.goHere = new GameObject("goHere").transform;
        var point = new GameObject("point").transform;
        point.SetParent(rep.goHere);
        point.position = new Vector3(1, 2, 3);
        point.rotation = Quaternion.Euler(0, 90, 0);
        var ik = new GameObject("ik").AddComponent<SolveIK>();
        ik.transform.SetParent(part);
        ik.pickupOffset = Vector3.one;
        rep.solveIK = ik.transform;

        rep.Reposition();
        // The object takes the world position and rotation of the drop point's child, here (1, 2,
        // 3) turned 90° about y.
        Assert.True(part.position == point.position && part.rotation == point.rotation);
        // The IK child is placed 0.05 behind the object along its local z axis, and its pickup
        // offset is cleared.
        Assert.True(ik.transform.localPosition == new Vector3(0, 0, -0.05f));
        Assert.True(ik.pickupOffset == Vector3.zero);

        part.position = new Vector3(1, 2, 4);
        rep.FixOnPickup();
        // The object now sits at (1, 2, 4) and the drop point at (1, 2, 3), so the recorded offset
        // is their difference, (0, 0, 1).
        Assert.True(ik.pickupOffset == new Vector3(0, 0, 1));
    }

    [Fact]
    public void LevelResetDropsTheObjectAndPutsItWhereItWasAFrameAfterStart()
    {
        var part = Level.Throwable("part", Vector3.zero);
        var rep = part.gameObject.AddComponent<RepositionTo>();
        // The object is at the origin when Start runs, then moves to (1, 0, 0) before the next
        // frame; the reset target is (1, 0, 0), so it was captured on that later frame.
        Host.Frame();
        part.transform.position = new Vector3(1, 0, 0);
        Host.Frame();
        var hand = new GameObject("hand").AddComponent<Hand>();
        hand.AttachObject(part.gameObject);
        part.transform.position = new Vector3(3, 3, 3);

        rep.LevelReset();

        // The reset releases the hand before moving the object.
        Assert.Null(hand.currentAttachedObject);
        Assert.True(part.transform.position == new Vector3(1, 0, 0));
    }
}
