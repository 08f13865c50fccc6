using UnityEngine;

// Holds the board where the tracked steps of the run are shown.
public class FoodPrintManager : MonoBehaviour
{
    public Transform History;
}
