using UnityEngine;
using UnityEngine.UI;

// The drop slot of an action node; NameText shows the name of the object set on it.
public class ObjectDroppedEvent : MonoBehaviour
{
    public Text NameText;
}
