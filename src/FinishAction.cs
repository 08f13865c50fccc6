using System;
using System.Runtime.Serialization;
using GILES;
using UnityEngine;

/// <summary>
/// The last step: the level's time runs from StartTimer; when triggered the level is finished,
/// a success when it took no longer than taktTime (or no takt time is set).
/// </summary>
public class FinishAction : ActionObject, ISerializable
{
    float levelStart;

    public void StartTimer()
    {
        levelStart = Time.time;
    }

    public override void Triggered(string id)
    {
        base.Triggered(id);
        float time = Time.time - levelStart;
        if (statusImg)
            statusImg.color = Color.green;
        pb_MonoBehaviourSingleton<SavedUser>.instance.LevelFinished(taktTime <= 0 || time <= taktTime, time);
    }

    public FinishAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}
