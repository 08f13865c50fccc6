using System.Collections.Generic;
using GILES;

/// <summary>
/// The current run's statistics: each finished step's time, and penalty and recognition times.
/// </summary>
public class UserStatManager : pb_MonoBehaviourSingleton<UserStatManager>
{
    public List<float> PenaltyList = new List<float>();
    public List<float> RecognitionList = new List<float>();
    public List<UserManager.VRAction> TimeSpendList = new List<UserManager.VRAction>();
}
