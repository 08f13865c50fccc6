/*
 * Singleton that survives scene loads and keeps the logged-in user, session flags and the record
 * of a training run. LevelStarted appends an unfinished Training to the user's record, and
 * QuizAnswered adds quiz results to that latest entry. ActionCompleted gathers takt-timed actions
 * into wsActions, and LevelFinished reports the end to the logic and network managers and uploads
 * those actions. Start must run before ActionCompleted or LevelFinished, because it creates
 * wsActions. User records are fetched by name, changed and written back through UpdateUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GILES;
using GILES.Serialization;
using Newtonsoft.Json;
using NaughtyAttributes;
using UnityEngine;
using VRSkillsCore;

public class SavedUser : pb_MonoBehaviourSingleton<SavedUser>
{
    public enum CourseType
    {
        Normal,
        Quality,
        Dobot
    }
    /// <summary>
    /// Stays null until a user is set; LevelStarted and QuizAnswered return at once while it has no
    /// value.
    /// </summary>
    public UserManager.User? currentUser = null;
    
    public UserManager.WSUser? wsUser = null;
    public bool isEditor = true;
    public bool isTutorial = false;
    public bool isVarjo = false;
    

    public CourseType courseType = CourseType.Normal;
    public bool isQuality { get { return courseType == CourseType.Quality; } }
    public byte handTracking = 0;
    
    List<UserManager.VRAction> actionTime = new List<UserManager.VRAction>();
    internal int TrainingType;
    internal string levelName;
    [SerializeField]internal int loopCount;

    /// <summary>
    /// Collects takt-timed actions across ActionCompleted calls and is replaced with a new instance
    /// in Start.
    /// </summary>
    public UserManager.WSActions wsActions;
    private void Start()
    {
        wsActions = new UserManager.WSActions();
        // DontDestroyOnLoad keeps this object, and so the session state, across scene loads;
        // isEditor is then cleared, overriding its true default.
        DontDestroyOnLoad(this);
        isEditor = false;
    }

    public void SetEditorBool(bool value)
    {
        isEditor = value;
    }
    public void SetTutorialBool(bool value)
    {
        isTutorial = value;
    }
    public void SetVarjoBool(bool value)
    {
        isVarjo = value;
    }

    public void LevelStarted()
    {
        if (!currentUser.HasValue) return;
        var user = UserManager.instance.GetUserByName(currentUser.Value.Username);
        // Missing lists are created here so the Add below never hits a null list.
        if (user.addedTrainings == null)
            user.addedTrainings = new List<UserManager.AddedTrainings>();
        if (user.trainings == null)
            user.trainings = new List<UserManager.Training>();

        // Each run starts as unsuccessful with zero time and takes its name from levelName, which
        // must be set before this call.
        user.trainings.Add(new UserManager.Training() { Name = levelName, Username = currentUser.Value.Username, Date = DateTime.Now, Success = false, Time = 0 });

        // The changed record has to be written back, or the new training is not stored.
        UserManager.instance.UpdateUser(user);

    }
    public void LevelFinished(bool success,float time, float handTrackingPercent = -1)
    {
        

        // The time and three zeros go to MiscLogicManager, and the course status call gets -1,
        // success and !isTutorial, so tutorial runs pass false.
        MiscLogicManager.instance.LevelEnded(time, 0, 0, 0);
        StartCoroutine(NetworkManager.instance.SetUserCourseStatus(-1, success, !isTutorial, time));
        
        // wsUser.Value throws InvalidOperationException when wsUser has no value, so a web-service
        // user must be assigned before a level finishes.
        wsActions.userId = wsUser.Value.id;
        // Upload happens only once savedActions exists, which ActionCompleted creates on the first
        // action it keeps.
        if (wsActions.savedActions != null)
            StartCoroutine (NetworkManager.instance.UploadJson(wsActions));
        
    }

    /// <summary>
    /// NaughtyAttributes inspector button that uploads wsActions without checking savedActions
    /// first.
    /// </summary>
    [Button]
    void forcesend()
    {
        
            StartCoroutine(NetworkManager.instance.UploadJson(wsActions));
        
    }

    public void ActionCompleted(string type, float time,float recognitionTime, float penaltyTime, string actionName, string comment, float takttime)
    {
        // Only actions with a positive target takt time are kept; for example, takttime 0 drops
        // the action. The comment falls back to actionName when it is null, and type,
        // recognitionTime and penaltyTime are not stored.
        if (takttime > 0)
        {
            if (wsActions.savedActions == null) wsActions.savedActions = new List<UserManager.WSAction>();
            wsActions.savedActions.Add(new UserManager.WSAction { actionComment = comment != null ? comment : actionName, tactTimeCurrent = time, tactTimeTarget = takttime });
        }

    }
    
    public IEnumerator ShowOptimization(UserManager.Training training)
    {
        // Waits one frame before checking the mode, then opens the optimizer only in Optimization
        // mode.
        yield return null;
        if (MiscLogicManager.instance.mode == MiscLogicManager.CurrentMode.Optimization)
        {
           
            OptimizerInitializer.ShowOptimizer(training);
        }
        
        yield break;
    }

    public IEnumerator ShowResult(UserManager.Training training)
    {
        // Delays showing the result canvas by one frame.
        yield return null;
        ResultCanvas.Instance.ShowResultCanvas(training);
        yield break;
    }

    public void QuizAnswered(bool success,string quizName, float quizTime)
    {
        if (!currentUser.HasValue) return;
        var user = UserManager.instance.GetUserByName(currentUser.Value.Username);
        // The quiz is attached to the most recent training, so LevelStarted must have added one;
        // with an empty list the index is -1 and the access throws.
        var lastTraining = user.trainings[user.trainings.Count - 1];
        if (lastTraining.Quizzes == null)
            lastTraining.Quizzes = new List<UserManager.Quiz>();
        lastTraining.Quizzes.Add(new UserManager.Quiz() { Name = quizName, Success= success, Time= quizTime });
        // The element is assigned back into the list so the change is kept when Training is a
        // value type.
        user.trainings[user.trainings.Count - 1] = lastTraining;
        UserManager.instance.UpdateUser(user);
    }

    internal void CreateTaktJson(UserManager.WSActions? wsActions, string user)
    {
        // One log file per user in persistentDataPath, named TimeDataLog_ plus the user plus
        // _teszt.json.
        string path =
            Application.persistentDataPath + "/" +
            "TimeDataLog_" + user + "_teszt.json";

        // wsActions is wrapped in a one-element array, so each call appends its own JSON array
        // with no separator after the previous one.
        string data = JsonConvert.SerializeObject(new object[] { wsActions }, Formatting.None, pb_Serialization.ConverterSettings);

        // The header line is written only when the file is created; later calls append after the
        // existing content.
        if (!File.Exists(path))
        {
            File.WriteAllText(path, "Login log \n\n");
        }
        
         File.AppendAllText(path, data);
       
    }

    

    internal void CreateText(UserManager.Training training , string user)
    {
        
        // One file per user and training name, with the same header-then-append pattern as
        // CreateTaktJson.
        string path =
            Application.persistentDataPath  + "/" +
            "TimeDataLog_" + user + "_" + training.Name + ".txt";

        string data = JsonConvert.SerializeObject(new object[] { training }, Formatting.None, pb_Serialization.ConverterSettings);
        
        if (!File.Exists(path))
        {
            File.WriteAllText(path, "Login log \n\n");
        }

        File.AppendAllText(path, data);
    }
}
