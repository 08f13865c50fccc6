/*
 * Fills the takt-time window with one row per timed action from the current user's training for
 * the loaded level. Rows are cloned from an inactive TaktTimeHelper template and colored red when
 * the time spent exceeds the takt time. Instance is set in Start, so it is null before that.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GILES;

public class TaktTimeInitializer : MonoBehaviour
{
    public static TaktTimeInitializer Instance { get; private set; }
    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
    }

    public void ShowTaktTimeWindow()
    {

        var user = pb_MonoBehaviourSingleton<UserManager>.instance.GetUserByName(pb_MonoBehaviourSingleton<SavedUser>.instance.currentUser.Value.Username);

        var levelName = pb_MonoBehaviourSingleton<SavedUser>.instance.levelName;

        List<UserManager.Training> list = new List<UserManager.Training>();
        foreach (var item in user.trainings)
        {
            if (item.Name == levelName)
            {
                list.Add(item);
            }
        }

        // Uses the last training in the user's list whose name matches the level; at least one
        // must match for the index to be valid.
        var training = list[list.Count - 1];

        // The true argument includes inactive objects, so the hidden template row is found.
        var cache = FindObjectOfType<TaktTimeHelper>(true);
        foreach (var item in training.Actions)
        {
            // Actions whose type matches Blacklisted get no row.
            if (!Blacklisted(item.actionType))
            {
                ActionObject action = Controller.Instance.GetActionById(item.actionName);
                // An action whose first output leads to an action whose type contains "Waiter"
                // gets no row.
                var connections = Controller.Instance.GetConnectionsByEndPointId(action.outPuts[0].name);
                var hasWaiter = false;
                foreach (var connection in connections)
                {
                    var target = Controller.Instance.GetActionByInOut(connection.toId);
                    if (target.action.Contains("Waiter"))
                    {
                        hasWaiter = true;
                    }
                }

                GameObject go = null;
                if (action is ToolAction toolAction) { go = toolAction.GetToolObject(); }
                if (action is PositionAction posAction) { go = posAction.cachedGO; }

                if (!hasWaiter)
                {
                    var helper = Instantiate(cache, cache.transform.parent);
                    helper.actionObject = action;
                    helper.gameObject.SetActive(true);
                    if (go)
                    {
                        helper.actionName.text = item.actionType + "\n" + go.name;
                    }
                    else
                    {
                        helper.actionName.text = item.actionType;
                    }
                    helper.GetComponentInChildren<ShowSelection>().actionName = item.actionName;
                    // The texts come from the live action's timers; the loop over the training
                    // only checks that the training holds an entry with this action's name.
                    for (int i = 0; i < training.Actions.Count; i++)
                    {
                        if (training.Actions[i].actionName == action.name)
                        {
                            helper.takt.text = action.taktTime.ToString();
                            helper.spent.text = action.spentTimeOnAction.ToString();
                        }
                    }

                    // Example: takt 10 and spent 12 color the name and both times red; spent 10
                    // stays at the default color.
                    if (action.spentTimeOnAction > action.taktTime)
                    {
                        helper.takt.color = Color.red;
                        helper.spent.color = Color.red;
                        helper.actionName.color = Color.red;
                    }
                }
            }
        }

        // When the row parent has fewer than four children, template included, every
        // OptimizationHelper there is colored red.
        if (cache.transform.parent.childCount < 4)
        {
            foreach (var item in cache.transform.parent.GetComponentsInChildren<OptimizationHelper>(true))
            {
                item.actionName.color = Color.red;
                item.time.color = Color.red;
            }
        }
    }

    private bool Blacklisted(string action)
    {
        // Matching is by substring, so any type containing one of these words is excluded; for
        // example "StartAction" matches "Start".
        if (action.Contains("Countdown") || action.Contains("GameObject") || action.Contains("Weld")
            || action.Contains("Led") || action.Contains("Start") || action.Contains("Sound")
            || action.Contains("Move") || action.Contains("Belt") || action.Contains("ShowHide")
            || action.Contains("Deactivate") || action.Contains("Script") || action.Contains("Voice")
            || action.Contains("Collector") || action.Contains("Finish"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
