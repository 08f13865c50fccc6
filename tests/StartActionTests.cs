/*
 * Checks the start node. Play clears stats, starts step timers, the conveyor belt, training
 * records and hand statistics, and triggers the nodes connected to it. It does nothing in editor
 * mode, a loaded start without connections is removed, quality courses use a good and a bad
 * output, the nodes feeding its inputs supply objects, and a deserialised start lands on the
 * object with the saved name.
 */
using System.Reflection;
using GILES;
using System.Runtime.Serialization;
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

        // Play triggered the connected hide node, which hid the box.
        Assert.False(box.activeSelf);
    }

    ActionObject step;
    StartAction start;

    /// <summary>
    /// Builds a start node whose first output feeds a plain step node. Other cases read both
    /// through the fields.
    /// </summary>
    StartAction Start()
    {
        start = Level.Node<StartAction>("start", 2, 3);
        step = Level.Node<ActionObject>("step");
        Level.Connect(start, 0, step, 0);
        return start;
    }

    /// <summary>
    /// A node counts as run once its status image is yellow.
    /// </summary>
    static bool Ran(ActionObject a) => a.statusImg.color == Color.yellow;
    static T One<T>() where T : MonoBehaviour => pb_MonoBehaviourSingleton<T>.instance;
    /// <summary>
    /// The trainings recorded for the signed-in trainee user.
    /// </summary>
    static System.Collections.Generic.List<UserManager.Training> Runs => UserManager.instance.GetUserByName("trainee").trainings;

    [Fact]
    public void PlayClearsStatsStartsStepTimersBeltTrainingAndHandStats()
    {
        Start();
        var finish = Level.Node<FinishAction>("finish");
        Level.Connect(step, 0, finish, 0);
        var stats = One<UserStatManager>();
        // The stats lists are filled beforehand so that Play can be seen clearing penalties and
        // recognitions, leaving only the one timer entry for the step.
        stats.PenaltyList.Add(1); stats.RecognitionList.Add(1); stats.TimeSpendList.Add(default);
        var item = Level.Box().transform;
        One<ConveyorBeltManager>().items.Add(item);
        var saved = Level.SignIn("weld");
        saved.wsUser = new UserManager.WSUser { id = 1 };
        // A local web service on a free port receives the network manager's traffic, and one
        // second passes before Play.
        using var ws = new WebService.WebServiceStandIn(WebService.WebServiceStandIn.FreePort());
        new GameObject("net").AddComponent<NetworkManager>().serverUrl = ws.Url;
        Host.Run(1);

        start.Play();

        Assert.Empty(stats.PenaltyList); Assert.Empty(stats.RecognitionList);
        Assert.Single(stats.TimeSpendList);
        Assert.True(Ran(step));
        Assert.True(One<HandStatistics>().collecting);
        Assert.Equal("weld", Runs[0].Name); Assert.False(Runs[0].Success);
        // After 2 s the belt has moved the item. Finishing the step then stores about 2 s as the
        // training time.
        Host.Run(2);
        Assert.NotEqual(Vector3.zero, item.position);
        step.TriggerOutput(step.outPuts[0].name);
        Assert.Equal(2, Runs[0].Time, 1);
        // Playing again puts the belt items back at the origin.
        start.Play();
        Assert.Equal(Vector3.zero, item.position);
    }

    [Fact]
    public void PlayDoesNothingInTheEditor()
    {
        Start();
        // Switching the editor flag on makes Play skip every effect checked below.
        Level.SignIn().SetEditorBool(true);

        start.Play();

        Assert.False(Ran(step));
        Assert.False(One<ConveyorBeltManager>().started);
        Assert.Empty(Runs);
    }

    [Fact]
    public void StartWithoutEndpointsIsRemovedAndTheOtherStartPlays()
    {
        Start();
        Level.SignIn();
        // The loaded level adds a second start with no connections. After Play and a frame it is
        // destroyed, and the original start runs the step.
        LevelEditorOnLoaded.instance.Load("level1", "[{\"name\":\"loaded\",\"components\":[\"StartAction\"]}]");
        Host.Frame();
        var loaded = GameObject.Find("loaded");

        loaded.GetComponent<StartAction>().Play();
        Host.Frame();

        Assert.True(Ran(step));
        // Unity's bool conversion is false for the destroyed object.
        Assert.False(loaded);
    }

    [Fact]
    public void QualityStartShowsQualityOutputsAndGoodAndBadTriggerOutputs1And2()
    {
        Start();
        var good = Level.Node<ActionObject>("good");
        var bad = Level.Node<ActionObject>("bad");
        Level.Connect(start, 1, good, 0);
        Level.Connect(start, 2, bad, 0);
        var q = new GameObject("quality");
        q.SetActive(false);
        // The private quality output object is set through reflection. With a quality course,
        // sign-in shows it and hides the first output.
        typeof(StartAction).GetField("QualityOutput", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(start, q);
        One<SavedUser>().courseType = SavedUser.CourseType.Quality;
        Level.SignIn();
        Assert.True(q.activeSelf);
        Assert.False(start.outPuts[0].activeSelf);

        // StartGood fires output 1 only, and StartBad fires output 2.
        start.StartGood();
        Assert.True(Ran(good) && !Ran(bad) && !Ran(step));
        start.StartBad();
        Assert.True(Ran(bad));
    }

    [Fact]
    public void QualityInputsAndPositionResaverReadTheFeedingActionsObjects()
    {
        Start();
        GameObject a = Level.Box("a"), b = Level.Box("b"), c = Level.Box("c");
        var g = Level.Node<GameObjectAction>("g");
        g.selectedGO = a;
        var w = Level.Node<WeldAction>("w");
        w.selectedGO = b;
        var t = Level.Node<ToolAction>("t");
        t.selectedGO = c;
        var pos = Level.Node<PositionAction>("pos");
        // Input 0 is fed by the object node, and input 1 by the weld and tool nodes in that order.
        Level.Connect(g, 0, start, 0);
        Level.Connect(w, 0, start, 1);
        Level.Connect(t, 0, start, 1);
        Level.Connect(g, 0, pos, 0);

        Assert.Same(a, start.GetInputGood());
        Assert.Equal(new[] { b, c }, start.GetInputsBad());
        // The resaver caches object a in the position node that the same object node feeds.
        start.PositionResaver();
        Assert.Same(a, pos.cachedGO);
        var lone = Level.Node<StartAction>("lone", 0, 1);
        // A start node with nothing connected returns null for both lookups.
        Assert.Null(lone.GetInputGood());
        Assert.Null(lone.GetInputsBad());
    }

    [Fact]
    public void DeserialisingPutsTheSavedFieldsOnAFreshStartOfTheNamedObject()
    {
        Start().transform.localPosition = new Vector3(1, 2, 3);
        var info = new SerializationInfo(typeof(StartAction), new FormatterConverter());
        start.GetObjectData(info, default);
        Object.DestroyImmediate(start.gameObject);
        var go = new GameObject("start");

        // The deserialising constructor finds the new object by its saved name and adds a fresh
        // start to it, with output ids built from that name and the saved local position.
        new StartAction(info, default);

        var fresh = go.GetComponent<StartAction>();
        Assert.Equal(new[] { "start-out0", "start-out1", "start-out2" }, fresh.outIDs.Keys);
        Assert.Equal(new Vector3(1, 2, 3), fresh.transform.localPosition);
    }
}
