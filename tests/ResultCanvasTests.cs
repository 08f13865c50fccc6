/*
 * Checks how the result table is built from a played level. PlayScored builds a seven-node chain,
 * signs in to level "Pump", times each step with frame runs, then ends the level. Table builds a
 * column template holding an inactive row template. The result canvas fills copies of that row,
 * longest step first and two rows to a column. The test then clears the rows and shows the saved
 * training again in Hungarian.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResultCanvasTests : Scene
{
    internal static Text Txt(Component c)
    {
        var t = new GameObject("t").AddComponent<Text>();
        t.transform.SetParent(c.transform); return t;
    }

    /// A level played and ended: a short hold, a real tool over takt, a placing, no takt, a waiter's feed.
    internal static SavedUser PlayScored()
    {
        var start = Level.Node<StartAction>("start", 0, 1);
        var hold = Level.Node<HoldToolAction>("hold");
        hold.taktTime = 10; hold.toolGO = Level.Box("drill");
        var real = Level.Node<RealToolAction>("real");
        real.taktTime = 60;
        var pos = Level.Node<PositionAction>("pos");
        pos.taktTime = 30; pos.comment = "Place";
        var feed = Level.Node<ActionObject>("feed");
        feed.taktTime = 50;
        var wait = Level.Node<ActionObject>("wait");
        wait.action = "Waiter";
        ActionObject[] chain = { start, hold, real, pos, Level.Node<ActionObject>("free"), feed, wait };
        for (int i = 1; i < chain.Length; i++) Level.Connect(chain[i - 1], 0, chain[i], 0);
        var saved = Level.SignIn("Pump");
        start.Play();
        // The hold step's in-use time and low/penalty flags are set before its step is timed.
        hold.timeInUse = 3.5f; hold.low = hold.isPenalty = true;
        real.high = true;
        // Each step runs for its listed seconds in half-second frames and then fires its output,
        // so hold takes 4 s, real 65.5 s, pos 20 s, free 0 s and feed 1 s.
        foreach (var (a, s) in new (ActionObject, float)[] { (hold, 4), (real, 65.5f), (pos, 20), (chain[4], 0), (feed, 1) })
        {
            Host.Run(s, 0.5f);
            a.TriggerOutput(a.outPuts[0].name);
        }
        MiscLogicManager.instance.LevelEnded(90, 0, 0, 0);
        return saved;
    }

    /// <summary>
    /// The row template stays inactive; the canvas fills copies of it.
    /// </summary>
    static Transform Table()
    {
        var rc = new GameObject("results").AddComponent<ResultCanvas>();
        rc.parent = new GameObject("columns").transform;
        rc.newColumn = new GameObject("column");
        var h = new GameObject("row").AddComponent<ResultCanvasHelper>();
        h.gameObject.AddComponent<Image>();
        h.transform.SetParent(rc.newColumn.transform);
        h.gameObject.SetActive(false);
        h.actionName = Txt(h); h.succes = Txt(h); h.takt = Txt(h); h.timeSpent = Txt(h); h.useful = Txt(h); h.progress = Txt(h);
        rc.newColumn.AddComponent<StatisticHelper>().newRow = h.gameObject;
        return rc.parent;
    }

    /// <summary>
    /// Joins name, takt, time spent, useful time, progress, success text and row colour into one
    /// line for comparison.
    /// </summary>
    static string Row(ResultCanvasHelper h) =>
        string.Join("|", h.actionName.text, h.takt.text, h.timeSpent.text, h.useful.text, h.progress.text, h.succes.text, h.GetComponent<Image>().color);

    [Fact]
    public void FinishedLevelShowsScoredStepsLongestFirstTwoToAColumnClearsAndSpeaksHungarianForZero()
    {
        var columns = Table();
        LanguageSelector.Instance.selectedLang = 1;
        PlayScored();
        Host.Frame();

        // Three scored rows, at two per column, need two columns.
        Assert.Equal(2, columns.childCount);
        var rows = columns.GetComponentsInChildren<ResultCanvasHelper>();
        // Rows are ordered by time spent (65.5, 20, 4). Real fails over its 60 s takt, pos
        // succeeds under 30 s, and hold fails within takt because of its flags. Only hold shows a
        // useful time (3.5 s). The free, feed and wait steps get no row.
        Assert.Equal(new[] {
            "RealToolAction|01:00.00|01:05.50|-|HIGH|FAILED|" + Color.red,
            "Place|00:30.00|00:20.00|-|-|SUCCES|" + Color.green,
            "HoldToolAction|00:10.00|00:04.00|00:03.50|LOW|FAILED|" + Color.red }, rows.Select(Row));
        ResultCanvas.Instance.ClearRows();
        Host.Frame();
        Assert.Empty(columns.GetComponentsInChildren<ResultCanvasHelper>());

        LanguageSelector.Instance.selectedLang = 0;
        // With high cleared on the live node, progress reads OK while success stays failed from
        // the saved training.
        GameObject.FindObjectOfType<RealToolAction>().high = false;
        ResultCanvas.Instance.ShowResultCanvas(UserManager.instance.GetUserByName("trainee").trainings.Last());
        Assert.Equal(new[] { "OK|SIKERTELEN", "-|SIKERES", "ALACSONY|SIKERTELEN" },
            columns.GetComponentsInChildren<ResultCanvasHelper>().Select(h => h.progress.text + "|" + h.succes.text));
    }
}
