using UnityEngine;
using UnityEngine.EventSystems;

public class ShowSelection : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    internal string actionName;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Forwards hover events to the action registered under actionName; with no name set, events
    /// are ignored.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (actionName != null)
            Controller.Instance.GetActionById(actionName).OnPointerEnter(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (actionName != null)
            Controller.Instance.GetActionById(actionName).OnPointerExit(eventData);
    }
}
