using UnityEngine;

// Keeps the effector (the hand) at this IK target minus the offset taken at pickup.
public class SolveIK : MonoBehaviour
{
    public Vector3 pickupOffset;
    public Transform effector;

    void Update()
    {
        if (effector) effector.position = transform.position - pickupOffset;
    }
}
