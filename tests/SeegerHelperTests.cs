/*
 * Checks a pliers helper. A throwable named seeger_12 that touches the pliers' trigger collider is
 * released from the hand, destroyed, and shown as a ring model on the pliers until Trigger uses it
 * up once. Another pliers object is not taken as a ring, and a second helper destroys only its own
 * component, so the first stays the singleton.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;
using Xunit;

public class SeegerHelperTests : Scene
{
    GameObject model;

    SeegerHelper Pliers()
    {
        var go = new GameObject("pliers");
        go.AddComponent<BoxCollider>().isTrigger = true;
        var pliers = go.AddComponent<SeegerHelper>();
        pliers.seegerRing = model = new GameObject("ring model");
        model.SetActive(false);
        return pliers;
    }

    [Fact]
    public void RingTouchingThePliersLeavesTheHandAndShowsOnThePliersUntilTriggered()
    {
        var pliers = Pliers();
        var ring = Level.Throwable("seeger_12", Vector3.zero);
        var hand = new GameObject("hand").AddComponent<Hand>();
        hand.AttachObject(ring.gameObject);
        Host.Frame();

        Assert.Null(hand.currentAttachedObject);
        // Unity's overloaded equality reports the destroyed ring as null.
        Assert.True(ring == null);
        Assert.True(model.activeSelf);
        Assert.True(pliers.Trigger());
        Assert.False(model.activeSelf);
        // The ring is used up, so a second Trigger returns false.
        Assert.False(pliers.Trigger());
    }

    [Fact]
    public void OtherPliersAreNoRingAndASecondHelperRemovesOnlyItself()
    {
        var pliers = Pliers();
        var other = Level.Throwable("seeger_plier", Vector3.zero);
        var second = new GameObject("second").AddComponent<SeegerHelper>();
        Host.Frame();

        Assert.True(other != null && !model.activeSelf);
        // The second helper's component is gone, but its GameObject can still be found.
        Assert.True(second == null && GameObject.Find("second"));
        Assert.Same(pliers, SeegerHelper.instance);
    }
}
