using GILES;
using UnityEngine;
using UnityEngine.UI;

// Shows a message window with a title and a text.
public class PopupManager : pb_MonoBehaviourSingleton<PopupManager>
{
    [SerializeField] private Text titleUi;
    [SerializeField] private Text textUi;
    [SerializeField] private GameObject popupWindow;

    // Without a window set in the scene, a plain one is built.
    protected override void Awake()
    {
        base.Awake();
        if (popupWindow) return;
        popupWindow = new GameObject("Popup");
        popupWindow.transform.SetParent(transform, false);
        titleUi = new GameObject("Title").AddComponent<Text>();
        titleUi.transform.SetParent(popupWindow.transform, false);
        textUi = new GameObject("Text").AddComponent<Text>();
        textUi.transform.SetParent(popupWindow.transform, false);
        popupWindow.SetActive(false);
    }

    public void ShowPopup(string title, string text)
    {
        titleUi.text = title;
        textUi.text = text;
        popupWindow.SetActive(true);
    }
}
