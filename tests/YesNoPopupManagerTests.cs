/*
 * Checks a yes/no popup. ShowPopup translates the title, text and button labels, using a key as
 * given when no translation exists, and shows the window. A click runs only the callback
 * registered for it, clears both callbacks and hides the window, and callbacks may register new
 * ones.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class YesNoPopupManagerTests : Scene
{
    /// <summary>
    /// Looks up a private instance field of the popup.
    /// </summary>
    static FieldInfo F(string f) => typeof(YesNoPopupManager).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance);
    public static T Get<T>(YesNoPopupManager m, string f) => (T)F(f).GetValue(m);
    static readonly string[] Parts = { "titleUi", "textUi", "yesButton", "noButton" };
    /// <summary>
    /// Reads the title, text, yes and no labels in that order.
    /// </summary>
    static string[] Labels(YesNoPopupManager m) => System.Array.ConvertAll(Parts, f => Get<Component>(m, f).GetComponent<Text>().text);

    /// The popup as the scene holds it: a hidden window, title, text, two labelled buttons.
    public static YesNoPopupManager Popup()
    {
        var m = new GameObject("popup").AddComponent<YesNoPopupManager>();
        var window = new GameObject("window");
        window.SetActive(false);
        F("popupWindow").SetValue(m, window);
        foreach (var f in Parts)
        {
            var go = new GameObject(f);
            var text = go.AddComponent<Text>();
            // Fields ending in Ui get the Text itself. The button fields get a Button on an object
            // that also carries a Text, so their labels can be read.
            F(f).SetValue(m, f.EndsWith("Ui") ? text : go.AddComponent<Button>());
        }
        return m;
    }

    [Fact]
    public void ShowPopupTranslatesEveryTextAndShowsTheWindow()
    {
        var m = Popup();
        // A known key is translated and an unknown one is shown as written. With no language
        // chosen, the buttons get default labels.
        m.ShowPopup("CONFIRM_DIALOG", "no such key");
        Assert.Equal(new[] { "Megerősítés", "no such key", "Igen", "Nem" }, Labels(m));
        Assert.True(Get<GameObject>(m, "popupWindow").activeSelf);

        // Language 1 gives the other set of translations.
        LanguageSelector.Instance.selectedLang = 1;
        m.ShowPopup("GLOBAL_UPLOAD", "CONFIRM_DELETE", "GLOBAL", "LOCAL");
        Assert.Equal(new[] { "Global upload", "Are you sure you want to delete it?", "Global", "Local" }, Labels(m));
    }

    [Fact]
    public void AClickRunsItsCallbackOnceClearsBothAndHidesTheWindow()
    {
        var m = Popup();
        int yes = 0, no = 0;
        var yesButton = Get<Button>(m, "yesButton").onClick;
        var noButton = Get<Button>(m, "noButton").onClick;
        m.ShowPopup("CONFIRM_DIALOG", "CONFIRM_DELETE");
        m.InvokeOnYes(() => yes++);
        m.InvokeOnNo(() => no++);

        // The yes click hides the window and clears the no callback too, so the next two clicks do
        // nothing.
        yesButton.Invoke();
        Assert.False(Get<GameObject>(m, "popupWindow").activeSelf);
        yesButton.Invoke();
        noButton.Invoke();
        Assert.Equal((1, 0), (yes, no));

        m.InvokeOnYes(() => yes++);
        m.InvokeOnNo(() => no++);
        noButton.Invoke();
        yesButton.Invoke();
        Assert.Equal((1, 1), (yes, no));

        // The no click only registers a yes callback. That yes click reopens the popup and
        // registers a new no callback, so the third click counts once.
        m.InvokeOnNo(() => m.InvokeOnYes(() => { m.ShowPopup("a", "b"); m.InvokeOnNo(() => no++); }));
        noButton.Invoke();
        yesButton.Invoke();
        Assert.True(Get<GameObject>(m, "popupWindow").activeSelf);
        noButton.Invoke();
        Assert.Equal((1, 2), (yes, no));
    }
}
