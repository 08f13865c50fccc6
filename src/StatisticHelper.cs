using UnityEngine;

// A column of the results table; newRow is its inactive row template.
public class StatisticHelper : MonoBehaviour
{
    public GameObject newRow;
}
