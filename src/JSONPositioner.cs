using UnityEngine;

// Marks an imported CAD part whose placement is saved in the level's JSON.
public class JSONPositioner : MonoBehaviour
{
}
