using UnityEngine;

// Lets the editor rename an imported model.
public class RenameObject : MonoBehaviour
{
}
