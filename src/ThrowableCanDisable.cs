using UnityEngine;
using Valve.VR.InteractionSystem;

// A grabbable item that can be taken from the hand and put back where it started.
[RequireComponent(typeof(Interactable))]
public class ThrowableCanDisable : MonoBehaviour
{
    public Interactable interactable;
    Vector3 startPosition;
    Quaternion startRotation;

    void Awake()
    {
        interactable = GetComponent<Interactable>();
        Start(); // a reset before Start (a reload) keeps the pose the item was made with
    }

    // Taken in Start, after the loader has placed the item.
    void Start()
    {
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    public void ForceDrop()
    {
        if (interactable.attachedToHand) interactable.attachedToHand.DetachObject(gameObject);
    }

    // With drop a held item is released first.
    public void ResetPosition(bool drop)
    {
        if (drop) ForceDrop();
        transform.position = startPosition;
        transform.rotation = startRotation;
    }
}
