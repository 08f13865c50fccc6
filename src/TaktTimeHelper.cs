/*
 * One row of the takt-time window, linking the labels to the action the row describes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaktTimeHelper : MonoBehaviour
{
    public Text actionName;

    public GameObject TaktTimeWindow;
    public Text takt;

    public Text spent;

    public ActionObject actionObject;

    public void deleteAllRow()
    {
        TaktTimeHelper[] list = transform.parent.GetComponentsInChildren<TaktTimeHelper>(true);
        // Index 0 is skipped, so the first TaktTimeHelper under the parent, including inactive
        // ones, survives as the row template and the rest are destroyed.
        for (int i = 1; i < list.Length; i++)
        {
            Destroy(list[i].gameObject);
        }
    }
}
