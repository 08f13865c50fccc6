/*
 * Holds the run mode and closes a level. The latest training of the signed-in user gets the level
 * time and the recorded step times, then is saved and shown.
 */
using System.Collections.Generic;
using GILES;

/// <summary>
/// The run's mode, and the end of a level: the steps' times go into the user's last training.
/// </summary>
public class MiscLogicManager : pb_MonoBehaviourSingleton<MiscLogicManager>
{
    public enum CurrentMode
    {
        Training,
        Optimization
    }

    public CurrentMode mode;

    public void LevelEnded(float time, float penaltyTime, float recognitionTime, float handTrackingPercent)
    {
        SavedUser saved = pb_MonoBehaviourSingleton<SavedUser>.instance;
        // Nothing is stored when no one is signed in or the user has no training to fill.
        if (!saved.currentUser.HasValue)
            return;
        UserManager.User user = UserManager.instance.GetUserByName(saved.currentUser.Value.Username);
        if (user.trainings == null || user.trainings.Count == 0)
            return;
        UserManager.Training training = user.trainings[user.trainings.Count - 1];
        training.Time = time;
        // A copy is stored, so later additions to TimeSpendList leave this training unchanged.
        training.Actions = new List<UserManager.VRAction>(pb_MonoBehaviourSingleton<UserStatManager>.instance.TimeSpendList);
        // Assigning the training back keeps the change whether Training is a class or a struct.
        user.trainings[user.trainings.Count - 1] = training;
        UserManager.instance.UpdateUser(user);
        // The result view starts only when a ResultCanvas exists. The optimization view starts
        // regardless.
        if (ResultCanvas.Instance)
            saved.StartCoroutine(saved.ShowResult(training));
        saved.StartCoroutine(saved.ShowOptimization(training));
    }
}
