/*
 * Sums frame time while collecting, and separately the frames when SavedUser reports hand tracking
 * as nonzero. StartCollecting(true) resets both sums; false stops them and keeps the totals.
 */
using GILES;
using UnityEngine;

/// <summary>
/// Measures how long the hands were tracked while collecting.
/// </summary>
public class HandStatistics : pb_MonoBehaviourSingleton<HandStatistics>
{
    public bool collecting;
    public float collectedTime;
    public float trackedTime;

    public void StartCollecting(bool value)
    {
        collecting = value;
        if (value)
            collectedTime = trackedTime = 0;
    }

    void Update()
    {
        if (!collecting)
            return;
        collectedTime += Time.deltaTime;
        if (pb_MonoBehaviourSingleton<SavedUser>.instance.handTracking != 0)
            trackedTime += Time.deltaTime;
    }
}
