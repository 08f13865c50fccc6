/*
 * Builds the post-training results table from the last training's actions. Actions are ordered by
 * time spent, longest first. Blacklisted action types, actions whose first output feeds an action
 * containing "Waiter", and actions without a positive takt time are skipped. Each remaining action
 * gets a row cloned from the current column's StatisticHelper template, with a new column every
 * second row. Each row shows takt, spent and in-use times as mm:ss.ss, a LOW/HIGH/OK label for
 * hold and real tools, and a red failed or green success mark. rowList keeps the rows so ClearRows
 * can destroy them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GILES;
using TMPro;

public class ResultCanvas : MonoBehaviour
{
    public GameObject newRow;
    public GameObject newColumn;
    public Transform parent;

    /// <summary>
    /// Set in Start, so it stays null until this component has started.
    /// </summary>
    public static ResultCanvas Instance
    {
        get;
        private set;
    }

    void Start()
    {
        Instance = this;
    }

    void Update()
    {

    }

    /// <summary>
    /// Rows are appended on every ShowResultCanvas call; ClearRows destroys their objects.
    /// </summary>
    public List<ResultCanvasHelper> rowList = new List<ResultCanvasHelper>();
    
    public void ShowResultCanvas(UserManager.Training lastTraining)
    {
        UserManager.User u
            = pb_MonoBehaviourSingleton<UserManager>.instance
            .GetUserByName(pb_MonoBehaviourSingleton<SavedUser>.instance.currentUser.Value.Username);
        string levelname = pb_MonoBehaviourSingleton<SavedUser>.instance.levelName;
        List<UserManager.Training> sameTrainings = new List<UserManager.Training>();

        // Ordering by timeSpent descending puts the longest actions in the first rows.
        List<UserManager.VRAction> listVrAction = lastTraining.Actions.OrderByDescending(x => x.timeSpent).ToList();

        int row = 0;
        GameObject go = null;
        StatisticHelper statisticHelper = new StatisticHelper();
        foreach (var vrAction in listVrAction)
        {
            
            if(!Blacklisted(vrAction.actionType))
            {
                ActionObject ac = Controller.Instance.GetActionById(vrAction.actionName);
                HoldToolAction holdTool = null;
                RealToolAction realTool = null;
                if (ac is HoldToolAction)
                {
                    holdTool = (HoldToolAction)ac;
                }
                if (ac is RealToolAction)
                {
                    realTool = (RealToolAction)ac;

                }
                // Only the first output's connections are checked; an action feeding any action
                // whose type string contains "Waiter" counts as a target and gets no row.
                Connection[] connections = Controller.Instance.GetConnectionsByEndPointId(ac.outPuts[0].name);
                bool isTarget = false;
                foreach(Connection connection in connections)
                {
                    if(Controller.Instance.GetActionByInOut(connection.toId).action.Contains("Waiter"))
                    {
                        isTarget = true;
                    }
                }
                if (!isTarget && ac.taktTime > 0)
                {
                    // Opens a new column on rows 0, 2, 4 and so on, so each column holds two rows;
                    // five rows give three columns holding 2, 2 and 1.
                    if (row % 2 == 0 || row == 0)
                    {
                        go = Instantiate(newColumn, parent);

                    }
                    statisticHelper = go.GetComponent<StatisticHelper>();
                    // The template row is cloned next to itself under the same parent and then
                    // activated.
                    GameObject rowObject = Instantiate(statisticHelper.newRow, statisticHelper.newRow.transform.parent);
                    rowObject.gameObject.SetActive(true);
                    row++;
                    var rc = rowObject.GetComponentInChildren<ResultCanvasHelper>();
                    rowList.Add(rc);
                    rc.gameObject.SetActive(true);
                    // The action's comment, when set, replaces its type name as the row label.
                    if (ac.comment != null)
                    {
                        rc.actionName.text = ac.comment;
                    }
                    else
                    {
                        rc.actionName.text = ac.action;
                    }
                    // The text fields are filled only when some recorded action's name equals
                    // ac.name, and the values come from ac, not from the recorded entry; with no
                    // match the row keeps its template texts.
                    for (int j = 0; j < lastTraining.Actions.Count; j++)
                    {
                        if (lastTraining.Actions[j].actionName == ac.name)
                        {
                            // Minutes are floored and padded to two digits, and the remaining
                            // seconds keep two decimals, so 125.5 s gives "02:05.50"; the comma
                            // replace keeps a period under locales that use a decimal comma.
                            rc.takt.text = Mathf.FloorToInt(ac.taktTime / 60).ToString("D2") + ":" +
                                           (ac.taktTime % 60).ToString("00.00").Replace(',', '.');
                            rc.timeSpent.text = Mathf.FloorToInt(ac.spentTimeOnAction / 60).ToString("D2") + ":" +
                                                (ac.spentTimeOnAction % 60).ToString("00.00").Replace(',', '.');
                            if (ac.timeInUse > 0)     //Makes sense in case of second tools that work on the same interactable more than once, in this case with more than one tool piece
                            {
                                rc.useful.text = Mathf.FloorToInt(ac.timeInUse / 60).ToString("D2") + ":" +
                                (ac.timeInUse % 60).ToString("00.00").Replace(',', '.');
                            }
                            else
                                rc.useful.text = "-";
                            if (holdTool != null)
                            {
                                // Language 0 gets Hungarian labels and every other language
                                // English ones; low is tested before high, so low wins if both are
                                // set.
                                if (LanguageSelector.Instance.selectedLang == 0)
                                {
                                    if (holdTool.low)
                                    {
                                        rc.progress.text = "ALACSONY";
                                    }
                                    else if(holdTool.high)
                                    {
                                        rc.progress.text = "MAGAS";
                                    }
                                    else
                                    {
                                        rc.progress.text = "OK";
                                    }
                                }
                                else
                                {
                                    if (holdTool.low)
                                    {
                                        rc.progress.text = "LOW"; 
                                    }
                                    else if (holdTool.high)
                                    {
                                        rc.progress.text = "HIGH";
                                    }
                                    else
                                    {
                                        rc.progress.text = "OK";
                                    }
                                }
                            }
                            if(realTool != null)
                            {
                                if (LanguageSelector.Instance.selectedLang == 0)
                                {
                                    if (realTool.low)
                                    {
                                        rc.progress.text = "ALACSONY"; 
                                    }
                                    else if (realTool.high)
                                    {
                                        rc.progress.text = "MAGAS";
                                    }
                                    else
                                    {
                                        rc.progress.text = "OK";
                                    }
                                }
                                else
                                {
                                    if (realTool.low)
                                    {
                                        rc.progress.text = "LOW";
                                    }
                                    else if (realTool.high)
                                    {
                                        rc.progress.text = "HIGH";
                                    }
                                    else
                                    {
                                        rc.progress.text = "OK";
                                    }
                                }
                            }
                            // Actions that are neither tool type show "-".
                            if (holdTool == null && realTool == null)
                            {
                                rc.progress.text = "-";
                            }
                        }
                    }

                    // Overrun fails only when spent time is strictly greater than takt, so
                    // finishing exactly on takt passes; a penalty flag on either tool fails the
                    // row regardless of time.
                    if (ac.spentTimeOnAction > ac.taktTime || (holdTool && holdTool.isPenalty) || (realTool && realTool.isPenalty))
                    {
                        if (LanguageSelector.Instance.selectedLang == 0)
                        {
                            rc.succes.text = "SIKERTELEN";
                        }
                        else
                        {
                            rc.succes.text = "FAILED";
                        }

                        // Colors the Image on the ResultCanvasHelper's own object.
                        rc.GetComponent<Image>().color = Color.red;
                    }
                    else
                    {
                        if (LanguageSelector.Instance.selectedLang == 0)
                        {
                            rc.succes.text = "SIKERES";
                        }
                        else
                        {
                            rc.succes.text = "SUCCES";
                        }
                        rc.GetComponent<Image>().color = Color.green;
                    }
                }
            }
        }
    }

    public void ClearRows()
    {
        foreach (var rowHelper in rowList)
        {
            // Unity reports destroyed objects as null, so entries already destroyed elsewhere are
            // skipped.
            if (rowHelper && rowHelper.gameObject)
            {
                Destroy(rowHelper.gameObject);
            }
        }
    }

    bool Blacklisted(string action)
    {
        // Plain case-sensitive substring tests, so any type containing a fragment anywhere is
        // hidden; a type "StartTimer" contains "Start" and is excluded.
        return action.Contains("Countdown") || action.Contains("GameObject") || action.Contains("Weld") || action.Contains("Led") || action.Contains("Start")
            || action.Contains("Sound") || action.Contains("Move") || action.Contains("Belt") || action.Contains("ShowHide") || action.Contains("Deactivate") || action.Contains("Script")
            || action.Contains("Voice") || action.Contains("Collector") || action.Contains("Finish") || action.Contains("Trigger");
    }
}
