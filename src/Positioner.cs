using UnityEngine;

// Marks an imported CAD part as movable by the editor's positioning tools.
public class Positioner : MonoBehaviour
{
}
