/*
 * Snaps this object onto the first child of goHere and adjusts a SolveIK target; LevelReset
 * returns it to the position captured one frame after Start.
 */
using GILES.Interface;
using NaughtyAttributes;
using UnityEngine;

public class RepositionTo : MonoBehaviour
{
    public Transform goHere;
    public Transform solveIK;

    public float dropOffset = -0.05f;
    Vector3 startPos;

    System.Collections.IEnumerator Start()
    {
        yield return null;
        startPos = transform.position;
    }

    public void LevelReset()
    {

        try
        {
            // Any exception, such as a missing ThrowableCanDisable, is swallowed so the position
            // reset still runs.
            GetComponent<ThrowableCanDisable>().ForceDrop();
        }
        catch (System.Exception)
        {
        }
        transform.position = startPos;
    }

    public void Reposition()
    {
        transform.position = goHere.GetChild(0).position;
        transform.rotation = goHere.GetChild(0).rotation;
        // Moves the IK target 0.05 units behind along its local forward with the default
        // dropOffset, and clears the pickup offset.
        solveIK.localPosition = Vector3.forward * dropOffset;
        solveIK.GetComponent<SolveIK>().pickupOffset = Vector3.zero;
    }

    public void FixOnPickup()
    {
        solveIK.localPosition = Vector3.zero;
        // Records how far the IK target sits from goHere's first child at pickup.
        solveIK.GetComponent<SolveIK>().pickupOffset = solveIK.position - goHere.GetChild(0).position;
    }
}
