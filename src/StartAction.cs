/*
 * Entry action of a level graph: Play resets the user statistics and starts the run by firing the
 * first output. It also starts every FinishAction timer, the conveyor belt, the level-start record
 * and the hand statistics. In quality courses the normal first output is replaced by
 * QualityOutput, and outputs 1 and 2 give good and bad starts. Inputs 0 and 1 are read back as the
 * GameObjects of the connected Game Object, Weld or Tool actions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NaughtyAttributes;
using UnityEngine;
using GILES;

[Serializable]
public class StartAction : ActionObject
{
    [SerializeField] private GameObject buttonImage;
    [SerializeField] private GameObject buttonText;

    [SerializeField] private GameObject QualityOutput;

    void Awake()
    {
        // The action type name is taken from the runtime class, so the value here is
        // "StartAction".
        action = GetType().Name;
    }

    public override void Start()
    {
        base.Start();
        if (pb_MonoBehaviourSingleton<SavedUser>.instance.courseType == SavedUser.CourseType.Quality)
            ShowQualityConnections();
        
    }

    private void OnDisable()
    {
        Debug.Log(setupOk);
    }

    public void Play()
    {
        // Does nothing in editor mode, so the graph runs only in play sessions.
        if (pb_MonoBehaviourSingleton<SavedUser>.instance.isEditor)
            return;
        Debug.Log("Play");
        // When inputs or outputs are missing, this component destroys its own GameObject and calls
        // the level loader's HotFixForStartWithMoreStartActions instead of starting.
        if (inPuts == null || outPuts == null)
        {
            Destroy(gameObject);
            LevelEditorOnLoaded.instance.HotFixForStartWithMoreStartActions();
            return;
        }
        // The penalty, recognition and time lists are cleared before the run begins, so statistics
        // from an earlier run are not carried over.
        pb_MonoBehaviourSingleton<UserStatManager>.instance.PenaltyList.Clear();
        pb_MonoBehaviourSingleton<UserStatManager>.instance.RecognitionList.Clear();
        pb_MonoBehaviourSingleton<UserStatManager>.instance.TimeSpendList.Clear();
        TriggerOutput(outPuts[0].name);
        foreach (var item in FindObjectsOfType<FinishAction>())
        {
            item.StartTimer();
        }
        pb_MonoBehaviourSingleton<ConveyorBeltManager>.instance.started = true;
        pb_MonoBehaviourSingleton<ConveyorBeltManager>.instance.InitItems();
        pb_MonoBehaviourSingleton<SavedUser>.instance?.LevelStarted();
        pb_MonoBehaviourSingleton<HandStatistics>.instance?.StartCollecting(true);
    }

    /// <summary>
    /// Shows QualityOutput in place of the normal first output; HideQualityConnections reverses
    /// this.
    /// </summary>
    public void ShowQualityConnections()
    {
        QualityOutput.SetActive(true);
        outPuts[0].SetActive(false);
    }

    public void HideQualityConnections()
    {
        QualityOutput.SetActive(false);
        outPuts[0].SetActive(true);
    }

    public void StartGood()
    {
        TriggerOutput(outPuts[1].name);
    }

    public void StartBad()
    {
        TriggerOutput(outPuts[2].name);
    }

    /// <summary>
    /// Follows the connection that ends at input 0 back to its source action and returns that
    /// action's GameObject. Sources of other types give null, and any exception along the lookup
    /// also returns null.
    /// </summary>
    internal GameObject GetInputGood()
    {
        try
        {
            var connection = Controller.Instance.GetConnectionByEndPointId(GetInput(0));
            var source = Controller.Instance.GetActionByInOut(connection.fromId);
            GameObject go = null;

            if (source is GameObjectAction action)
                go = action.GetGameObject();
            if (source is WeldAction wAction)
                go = wAction.GetGameObject();
            if (source is ToolAction tAction)
                go = tAction.GetGameObject();
            return go;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Input 1 can hold several connections. Each gives one list entry, with null for unsupported
    /// sources, so the list length matches the number of connections; an exception returns null for
    /// the whole list.
    /// </summary>
    internal List<GameObject> GetInputsBad()
    {
        try
        {
            Connection[] connections = Controller.Instance.GetConnectionsByEndPointId(GetInput(1));

            List<GameObject> gos = new List<GameObject>();

            foreach (var connection in connections)
            {
                var source = Controller.Instance.GetActionByInOut(connection.fromId);
                GameObject go = null;

                if (source is GameObjectAction action)
                    go = action.GetGameObject();
                if (source is WeldAction wAction)
                    go = wAction.GetGameObject();
                if (source is ToolAction tAction)
                    go = tAction.GetGameObject();
                gos.Add(go);
            }
            return gos;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Calls GetInputGO on every PositionAction in the scene.
    /// </summary>
    public void PositionResaver()
    {
        foreach (var item in FindObjectsOfType<PositionAction>())
        {
            item.GetInputGO();
        }
    }

    /// <summary>
    /// Finds the scene object named by the saved "name" value and adds a new StartAction component
    /// to it. The saved input types, in and out IDs and local position are assigned to that new
    /// component, not to the instance being built here.
    /// </summary>
    public StartAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        GameObject thisGO = GameObject.Find((string)info.GetValue("name", typeof(string)));
        var thisAction = thisGO.AddComponent<StartAction>();
        thisAction.acceptInputTypes =
            (List<TypeReferences.ClassTypeReference>)info.GetValue("acceptInputTypes", typeof(List<TypeReferences.ClassTypeReference>));
        thisAction.inIDs =
            (Dictionary<string, GameObject>)info.GetValue("inIDs", typeof(Dictionary<string, GameObject>));
        thisAction.outIDs =
            (Dictionary<string, GameObject>)info.GetValue("outIDs", typeof(Dictionary<string, GameObject>));
        thisAction.transform.localPosition = (Vector3)info.GetValue("localPos", typeof(Vector3));
    }

}
