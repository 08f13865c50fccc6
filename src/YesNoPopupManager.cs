/*
 * Singleton yes/no popup: ShowPopup sets the title, text and button labels through Macro.T, and
 * InvokeOnYes and InvokeOnNo attach one-shot callbacks. Pressing a button removes that button's
 * listener, clears both stored callbacks, hides the window and then runs the saved callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GILES;

public class YesNoPopupManager : pb_MonoBehaviourSingleton<YesNoPopupManager>
{

    [SerializeField] private Text titleUi;
    [SerializeField] private Text textUi;
    [SerializeField] private Button yesButton;
    [SerializeField] private Button noButton;
    [SerializeField] private GameObject popupWindow;
    [SerializeField] private CanvasGroup cg;


    public void ShowPopup(string title, string text)
    {
        titleUi.text = Macro.T(title);
        textUi.text = Macro.T(text);
        yesButton.GetComponentInChildren<Text>().text = Macro.T("YES");
        noButton.GetComponentInChildren<Text>().text = Macro.T("NO");
        popupWindow.SetActive(true);
    }
    /// <summary>
    /// Same as the two-argument ShowPopup, but the button captions are given by the caller and
    /// translated like the title.
    /// </summary>
    public void ShowPopup(string title, string text, string yes, string no)
    {
        titleUi.text = Macro.T(title);
        textUi.text = Macro.T(text);
        yesButton.GetComponentInChildren<Text>().text = Macro.T(yes);
        noButton.GetComponentInChildren<Text>().text = Macro.T(no);
        popupWindow.SetActive(true);
    }

    public void HidePopup()
    {
        popupWindow.SetActive(false);
    }

    private Action onYes;
    private Action onNo;
    /// <summary>
    /// Stores the callback and attaches invokerYes to the yes button; a second call before a press
    /// replaces the stored callback.
    /// </summary>
    public void InvokeOnYes(Action action)
    {
        onYes = action;
        yesButton.onClick.AddListener(invokerYes);
    }

    private void invokerYes()
    {
        // The callback is copied before the fields are cleared, because onYes is set to null
        // below.
        Action action = onYes;
        yesButton.onClick.RemoveListener(invokerYes);
        onYes = null;
        onNo = null;
        HidePopup();
        // Runs last, so a popup that the callback opens keeps its handlers.
        action?.Invoke();
    }

    public void InvokeOnNo(Action action)
    {
        onNo = action;
        noButton.onClick.AddListener(invokerNo);
    }

    private void invokerNo()
    {
        // The callback is copied before the fields are cleared, because onNo is set to null below.
        Action action = onNo;
        noButton.onClick.RemoveListener(invokerNo);
        onYes = null;
        onNo = null;
        HidePopup();
        // Runs last, so a popup that the callback opens keeps its handlers.
        action?.Invoke();
    }

}
