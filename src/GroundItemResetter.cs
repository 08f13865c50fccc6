/*
 * A trigger zone that gathers throwable items touching it and, every half second, returns each one
 * not held in a hand to its reset position. Enter, stay and exit all add the item once to a shared
 * list. The coroutine started in OnEnable drains and clears that list, and OnDisable stops it.
 * Nothing is gathered while the saved user is in editor mode.
 */
using System.Collections;
using System.Collections.Generic;
using GILES;
using UnityEngine;
using Valve.VR.InteractionSystem;

public class GroundItemResetter : MonoBehaviour
{
    /// <summary>
    /// Items waiting for the next reset; the Contains checks keep each one listed only once.
    /// </summary>
    private List<ThrowableCanDisable> tcds = new List<ThrowableCanDisable>();

    private void OnEnable()
    {
        StartCoroutine(SlowUpdate());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator SlowUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(.5f);
            
            foreach(ThrowableCanDisable tcd in tcds)
            {
                // An item held at reset time is skipped, and after the Clear it must be gathered
                // again by a later trigger call.
                if (tcd.interactable.attachedToHand != null) continue;

                if (tcd) tcd.ResetPosition(false);
            }
            // Emptied after each pass, so only items seen in the last half second are reset.
            tcds.Clear();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (pb_MonoBehaviourSingleton<SavedUser>.instance.isEditor) return;
        Interactable inter = other.GetComponentInParent<Interactable>();
        ThrowableCanDisable tcd = other.GetComponentInParent<ThrowableCanDisable>();

        if(inter && tcd)
        {
            // Items held in a hand are not gathered.
            if (inter.attachedToHand != null) return;
            if(!tcds.Contains(tcd)) tcds.Add(tcd);
        }       
    }

    private void OnTriggerExit(Collider other)
    {
        if (pb_MonoBehaviourSingleton<SavedUser>.instance.isEditor) return;
        Interactable inter = other.GetComponentInParent<Interactable>();
        ThrowableCanDisable tcd = other.GetComponentInParent<ThrowableCanDisable>();
        
        if(inter && tcd)
        {
            if (inter.attachedToHand != null) return;
            if(!tcds.Contains(tcd)) tcds.Add(tcd);
        }
    }
    private void OnTriggerStay(Collider other) // sometimes the triggerexit doesnt fire, this covers that case
    {
        if (pb_MonoBehaviourSingleton<SavedUser>.instance.isEditor) return;
        Interactable inter = other.GetComponentInParent<Interactable>();
        ThrowableCanDisable tcd = other.GetComponentInParent<ThrowableCanDisable>();
        
        if(inter && tcd)
        {
            if (inter.attachedToHand != null) return;
            if(!tcds.Contains(tcd)) tcds.Add(tcd);
        }
    }
}
