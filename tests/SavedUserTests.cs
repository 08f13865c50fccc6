/*
 * Checks what the saved-user record does around a level. Finishing a level stores the time and
 * posts a course status and the takt-timed steps to the web service. Trainings and quiz answers
 * build up per level and are still there after a restart. Log files get one header and then an
 * appended JSON array per call. The optimiser panel opens only in optimisation mode.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using WebService;
using Xunit;
using static ResultCanvasTests;

public class SavedUserTests : Scene
{
    [Fact]
    public void FinishEndsTheLevelAndSendsCourseStatusAndTheStepsWithTakt()
    {
        // A local web service on a free port records every request, and the network manager is
        // pointed at its URL.
        using var ws = new WebServiceStandIn(WebServiceStandIn.FreePort());
        new GameObject("net").AddComponent<NetworkManager>().serverUrl = ws.Url;
        var saved = PlayScored();
        // The web user's id 7 is sent as userId in the actions payload.
        saved.wsUser = new UserManager.WSUser { id = 7 };
        saved.SetTutorialBool(true);
        saved.LevelFinished(true, 80);
        // Waits up to five seconds for at least two requests, the course status and the actions.
        SpinWait.SpinUntil(() => ws.Requests.Count > 1, 5000);

        Assert.Equal(80, UserManager.instance.GetUserByName("trainee").trainings.Last().Time);
        var sent = ws.Requests.ToDictionary(r => r.Path, r => r.Body);
        Assert.Contains("\"success\":true,\"counted\":false,\"time\":80.0", sent["/course-status"]);
        var a = JsonConvert.DeserializeObject<UserManager.WSActions>(sent["/actions"]);
        // Only steps with a takt are sent, in play order, named by comment when there is one: hold
        // 4/10, real 65.5/60, Place 20/30 and feed 1/50; free and wait are left out.
        Assert.Equal("7:hold4/10,real65.5/60,Place20/30,feed1/50",
            a.userId + ":" + string.Join(",", a.savedActions.Select(x => x.actionComment + x.tactTimeCurrent + "/" + x.tactTimeTarget)));
    }

    [Fact]
    public void TrainingsAndQuizzesPileUpLevelAfterLevelAndOutliveTheRun()
    {
        var start = Level.Node<StartAction>("start", 0, 1);
        // Starting the level in the editor and then again outside it yields a single L1 training.
        var saved = Level.SignIn("L1");
        saved.SetEditorBool(true);
        start.Play();
        saved.SetEditorBool(false);
        start.Play();
        saved.QuizAnswered(true, "q1", 3);
        LevelEditorOnLoaded.instance.Load("L2", "[]");
        // A fresh user object with the same name still adds L2 to that trainee's trainings.
        saved.currentUser = new UserManager.User { Username = "trainee" };
        saved.LevelStarted();
        saved.QuizAnswered(false, "q2", 4);
        // Resetting the host and restoring the data path reloads users from disk, so the final
        // check reads what was persisted.
        Host.Reset();
        Host.SetPersistentDataPath(persistent);

        var t = UserManager.instance.GetUserByName("trainee").trainings;
        Assert.Equal("L1False0:q1True3|L2False0:q2False4",
            string.Join("|", t.Select(x => x.Name + x.Success + x.Time + ":" + string.Join(",", x.Quizzes.Select(q => q.Name + q.Success + q.Time)))));
    }

    [Fact]
    public void LogsGetTheHeaderOnceThenOneArrayPerCall()
    {
        var saved = Level.SignIn();
        for (int i = 0; i < 2; i++)
        {
            saved.CreateText(new UserManager.Training { Name = "L1" }, "ann");
            saved.CreateTaktJson(new UserManager.WSActions { userId = 7 }, "ann");
        }

        string Log(string f) => File.ReadAllText(Path.Combine(persistent, "TimeDataLog_ann_" + f));
        // The header "Login log" and a blank line appear once, and then each call appends its own
        // one-element array with no separator.
        Assert.Matches("^Login log \n\n(\\[\\{\"Name\":\"L1\"[^[]*\\]){2}$", Log("L1.txt"));
        Assert.Equal("Login log \n\n[{\"userId\":7,\"savedActions\":null}][{\"userId\":7,\"savedActions\":null}]", Log("teszt.json"));
    }

    [Fact]
    public void OptimiserOpensOnlyInOptimisationMode()
    {
        var oi = new GameObject("opt").AddComponent<OptimizerInitializer>();
        oi.content = oi.transform;
        oi.row = new GameObject("row").AddComponent<OptimizationHelper>();
        oi.row.transform.SetParent(oi.content);
        oi.row.actionName = Txt(oi.row); oi.row.time = Txt(oi.row);
        oi.gameObject.SetActive(false);
        var saved = Level.SignIn();
        // A training with two actions; the panel will hold its template row plus one row per
        // action, three in all.
        var t = new UserManager.Training { Actions = new() { new(), new() } };
        saved.StartCoroutine(saved.ShowOptimization(t));
        Host.Frame();
        // Outside optimisation mode the panel stays inactive.
        Assert.False(oi.gameObject.activeSelf);

        MiscLogicManager.instance.mode = MiscLogicManager.CurrentMode.Optimization;
        saved.StartCoroutine(saved.ShowOptimization(t));
        Host.Frame();
        Assert.True(oi.gameObject.activeSelf);
        Assert.Equal(3, oi.content.childCount);
    }
}
