using System.Collections.Generic;
using System.Globalization;
using GILES;
using UnityEngine;

/// <summary>
/// Runs the conveyor belt once started: moves its items along direction at speed, pausing for
/// stopTime after every stopInterval seconds of running (no pauses when stopInterval is 0).
/// </summary>
public class ConveyorBeltManager : pb_MonoBehaviourSingleton<ConveyorBeltManager>
{
    public bool started;
    public float speed = 1f;
    public float stopTime;
    public float stopInterval;
    public Vector3 direction = Vector3.forward;
    public List<Transform> items = new List<Transform>();

    List<Vector3> starts;
    float cycle;

    public void SetSpeed(float value)
    {
        speed = value;
    }

    public void SetStopTime(string value)
    {
        stopTime = Parse(value);
    }

    public void SetStopInterval(string value)
    {
        stopInterval = Parse(value);
    }

    static float Parse(string value)
    {
        // "2,5" and "2.5" alike.
        return float.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture);
    }

    public void InitItems()
    {
        // The first run records where the items are; later runs put them back there.
        if (starts == null)
            starts = items.ConvertAll(t => t.position);
        else
            for (int i = 0; i < starts.Count && i < items.Count; i++)
                items[i].position = starts[i];
        cycle = 0;
    }

    void Update()
    {
        if (!started)
            return;
        cycle += Time.deltaTime;
        if (stopInterval > 0 && cycle % (stopInterval + stopTime) >= stopInterval)
            return;
        foreach (Transform t in items)
            t.position += direction * (speed * Time.deltaTime);
    }
}
