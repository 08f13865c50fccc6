// Stand-in for SteamVR's Interaction System (Valve.VR.InteractionSystem): a hand that holds one object.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class Interactable : MonoBehaviour
    {
        public Hand attachedToHand;
    }

    public class Hand : MonoBehaviour
    {
        public GameObject currentAttachedObject;
        Transform originalParent;

        // The object is parented to the hand (world pose kept); the previous one is let go first.
        public virtual void AttachObject(GameObject obj)
        {
            if (currentAttachedObject)
                DetachObject(currentAttachedObject);
            currentAttachedObject = obj;
            originalParent = obj.transform.parent;
            obj.transform.SetParent(transform, true);
            Interactable i = obj.GetComponent<Interactable>();
            if (i)
                i.attachedToHand = this;
        }

        public virtual void DetachObject(GameObject obj, bool restoreOriginalParent = true)
        {
            if (obj == null || obj != currentAttachedObject)
                return;
            currentAttachedObject = null;
            obj.transform.SetParent(restoreOriginalParent ? originalParent : null, true);
            Interactable i = obj.GetComponent<Interactable>();
            if (i)
                i.attachedToHand = null;
        }
    }
}
