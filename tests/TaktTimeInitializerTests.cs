/*
 * Checks the takt time window. It lists the steps of the level's latest training as rows of name,
 * takt and spent time, marks a row red when spent time is over takt, marks optimisation times red
 * when few rows exist, deletes generated rows while keeping the template, and throws when the
 * level has no training.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static ResultCanvasTests;

public class TaktTimeInitializerTests : Scene
{
    /// <summary>
    /// Builds the initializer and a content holding one inactive template row. The row has name,
    /// takt and spent texts, a hover selector on the name, and one optimisation child.
    /// </summary>
    static Transform Window()
    {
        new GameObject("takt").AddComponent<TaktTimeInitializer>();
        var content = new GameObject("content").transform;
        var h = new GameObject("row").AddComponent<TaktTimeHelper>();
        h.transform.SetParent(content);
        h.gameObject.SetActive(false);
        h.actionName = Txt(h); h.takt = Txt(h); h.spent = Txt(h);
        h.actionName.gameObject.AddComponent<ShowSelection>();
        var o = new GameObject("opt").AddComponent<OptimizationHelper>();
        o.transform.SetParent(h.transform);
        o.actionName = Txt(o); o.time = Txt(o);
        return content;
    }

    [Fact]
    public void WindowListsUnblacklistedStepsRedWhenOverTaktAndDeleteKeepsTheTemplate()
    {
        var content = Window();
        PlayScored();
        TaktTimeInitializer.Instance.ShowTaktTimeWindow();

        Assert.Equal("Pump", UserManager.instance.GetUserByName("trainee").trainings.Single().Name);
        var rows = content.GetComponentsInChildren<TaktTimeHelper>();
        Assert.Equal(new[] { "HoldToolAction\ndrill|10|4|hold", "RealToolAction|60|65.5|real", "PositionAction|30|20|pos", "ActionObject|0|0|free" },
            rows.Select(r => r.actionName.text + "|" + r.takt.text + "|" + r.spent.text + "|" + r.GetComponentInChildren<ShowSelection>().actionName));
        // Only the real tool row is red, because 65.5 spent is over its takt of 60.
        Assert.Equal(new[] { false, true, false, false }, rows.Select(r => new[] { r.takt, r.spent, r.actionName }.All(t => t.color == Color.red)));
        Assert.DoesNotContain(content.GetComponentsInChildren<OptimizationHelper>(true), o => o.time.color == Color.red);
        // Deleting through any row removes every generated row and leaves only the template.
        rows[2].deleteAllRow();
        Host.Frame();
        Assert.Equal(1, content.childCount);
    }

    [Fact]
    public void WindowTakesTheLatestTrainingOfTheLevelReddensOptimisationWithFewRowsAndThrowsWithout()
    {
        var content = Window();
        var saved = PlayScored();
        GameObject.FindObjectOfType<StartAction>().Play();
        MiscLogicManager.instance.LevelEnded(1, 0, 0, 0);
        TaktTimeInitializer.Instance.ShowTaktTimeWindow();

        // The latest training has no listed steps, so only the template remains. Every
        // optimisation time is red.
        Assert.Equal(1, content.childCount);
        Assert.All(content.GetComponentsInChildren<OptimizationHelper>(true), o => Assert.Equal(Color.red, o.time.color));
        LevelEditorOnLoaded.instance.Load("other", "[]");
        // The newly loaded level has no training, so the window throws.
        Assert.Throws<ArgumentOutOfRangeException>(TaktTimeInitializer.Instance.ShowTaktTimeWindow);
    }
}
