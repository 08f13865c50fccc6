using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartActionTests : Scene
{
    [Fact]
    public void PlayTriggersTheConnectedShowHideWhichHidesItsObject()
    {
        var start = Level.Node<StartAction>("start", 0, 1);
        var hide = Level.Node<ShowHideAction>("hide");
        hide.gop = Level.Slot(hide);
        hide.title = hide.gameObject.AddComponent<Text>();
        hide.OnValueChanged(true);
        var box = Level.Box();
        hide.selectedHash = box.GetComponent<HashHolder>().Hash;
        Level.Connect(start, 0, hide, 0);
        Level.SignIn();

        start.Play();

        Assert.False(box.activeSelf);
    }
}
