using UnityEngine;
using UnityEngine.UI;

// The texts of one optimizer row.
public class OptimizationHelper : MonoBehaviour
{
    public Text actionName;
    public Text time;
}
