using UnityEngine;

// Marks an imported CAD part as an item placed on the stage.
public class AutoStageItem : MonoBehaviour
{
}
