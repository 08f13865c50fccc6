using Valve.VR.InteractionSystem;

// A hand that can be made to let go of what it holds.
public class HackedHand : Hand
{
    public void ForceDrop()
    {
        DetachObject(currentAttachedObject);
    }
}
