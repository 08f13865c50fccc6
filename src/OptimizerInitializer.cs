/*
 * Fills the optimizer window with one row per action of a training, longest time first. Old rows
 * are removed, then the template row is cloned for each action.
 */
using System.Linq;
using UnityEngine;

// The optimizer window: one row per action of a training, longest first.
public class OptimizerInitializer : MonoBehaviour
{
    public OptimizationHelper row;
    public Transform content;

    public static void ShowOptimizer(UserManager.Training training)
    {
        var oi = FindObjectOfType<OptimizerInitializer>(true);
        // The template row is kept, since every new row is cloned from it.
        foreach (var old in oi.content.GetComponentsInChildren<OptimizationHelper>(true))
            if (old != oi.row) Destroy(old.gameObject);
        foreach (var a in training.Actions.OrderByDescending(x => x.timeSpent))
        {
            var h = Instantiate(oi.row, oi.content);
            h.actionName.text = a.actionType;
            // 125.5 s shows as "02:05.50". The comma-to-dot replacement gives the same text under
            // cultures that write a decimal comma.
            h.time.text = Mathf.FloorToInt(a.timeSpent / 60).ToString("D2") + ":" + (a.timeSpent % 60).ToString("00.00").Replace(',', '.');
            h.gameObject.SetActive(true);
        }
        oi.gameObject.SetActive(true);
    }
}
