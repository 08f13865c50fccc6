/*
 * Checks the replay path, which fades the scene out and then reloads the last level. The check
 * covers both a direct call and the headset going idle past a timeout. Build signs in a user and
 * adds objects that a replay must clear or hide: history boards, statistics, panorama, popup, POI,
 * a held object and a live connection. It then loads a three-object level. AssertReplayed lists
 * everything the reload must have undone.
 */
using GILES;
using GILES.Interface;
using UnityEngine;
using Valve.VR;
using static Valve.VR.EDeviceActivityLevel;
using Xunit;

public class ReplayLogicTests : Scene
{
    /// <summary>
    /// The level holds a throwable crate at (1, 0, 0), a wall with a renderer, and an EpilepsyFixer
    /// entry; single quotes are turned into double quotes before loading.
    /// </summary>
    const string Json = "[{'name':'crate','position':[1,0,0],'components':['ThrowableCanDisable']},{'name':'wall','components':['UnityEngine.MeshRenderer']},{'name':'EpilepsyFixer'}]";
    GameObject board, stat, popup, poi;
    HackedHand hand;
    PanoramaManager pano;

    ReplayLogic Build(bool editor = false)
    {
        // Starts with no headset system, so only tests that assign one can see activity levels.
        OpenVR.System = null;
        Level.SignIn().SetEditorBool(editor);
        var history = new GameObject("history").transform;
        new GameObject("boards").AddComponent<FoodPrintManager>().History = history;
        board = new GameObject("step").AddComponent<SpriteRenderer>().gameObject;
        board.transform.SetParent(history);
        stat = new GameObject("stat").AddComponent<StatisticHelper>().gameObject;
        pano = new GameObject("pano").AddComponent<PanoramaManager>();
        pano.sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere).GetComponent<Renderer>();
        new GameObject("popup").AddComponent<VRPopupManager>().popupWindow = popup = new GameObject("window");
        poi = new GameObject("ReplayPOI");
        // A connection that must be gone after the replay.
        Controller.Instance.Connect("a", "b");
        LevelEditorOnLoaded.instance.Load("level1", Json.Replace('\'', '"'));
        GameObject.Find("wall").GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        hand = new GameObject("hand").AddComponent<HackedHand>();
        // The crate is held so the replay must detach it from the hand.
        hand.AttachObject(GameObject.Find("crate"));
        return new GameObject("replay").AddComponent<ReplayLogic>();
    }

    void AssertReplayed()
    {
        Assert.True(board == null && stat == null);
        // The editor hierarchy must be rebuilt exactly once by the reload.
        Assert.Equal(1, pb_Hierarchy.instance.rebuildCount);
        Assert.Empty(Controller.Instance.connections);
        Assert.False(pano.sphere.gameObject.activeSelf || popup.activeSelf || poi.activeSelf);
        Assert.Null(hand.currentAttachedObject);
        Assert.Equal(3, pb_Scene.instance.transform.childCount);
        // The scene root holds three children after the reload, yet no object named EpilepsyFixer
        // is found.
        Assert.False(GameObject.Find("EpilepsyFixer"));
        // The crate is back at the position from the level data, although it was moved into the
        // hand.
        Assert.True(GameObject.Find("crate").transform.position == new Vector3(1, 0, 0));
        Assert.True(pb_Scene.instance.isReload);
    }

    [Fact]
    public void ReplayLevelFadesTheSceneOutThenReloadsTheLastLevel()
    {
        var replay = Build();
        var wall = GameObject.Find("wall").GetComponent<Renderer>();
        replay.ReplayLevel();
        Host.Run(1);
        // One second in, the wall's material is half transparent (alpha near 0.5) and sits in
        // render queue 3000, but no reload has happened yet.
        Assert.InRange(wall.materials[0].color.a, 0.49f, 0.51f);
        Assert.Equal(3000, wall.materials[0].renderQueue);
        Assert.False(pb_Scene.instance.isReload);
        // After about 2.1 seconds in total the reload is complete.
        Host.Run(1.1f);
        AssertReplayed();
    }

    [Fact]
    public void LevelReplaysWhenTheHeadsetIsIdleLongerThanTheTimeout()
    {
        Build();
        var vr = OpenVR.System = new CVRSystem { activityLevel = k_EDeviceActivityLevel_UserInteraction };
        // Twenty minutes of user activity, in half-second steps, must not trigger a replay.
        Host.Run(20 * 60, 0.5f);
        vr.activityLevel = k_EDeviceActivityLevel_Idle;
        // Fourteen idle minutes are not enough, but two more (16 in all) trigger the replay, so
        // the timeout lies between those two values.
        Host.Run(14 * 60, 0.5f);
        Assert.False(pb_Scene.instance.isReload);
        Host.Run(2 * 60, 0.5f);
        AssertReplayed();
        OpenVR.System = null;
    }

    /// <summary>
    /// With editor true, a headset goes idle for twenty minutes inside the editor; with editor
    /// false, there is no headset at all; in neither case may the replay fire.
    /// </summary>
    [Theory, InlineData(true), InlineData(false)]
    public void TimeoutNeverFiresInTheEditorOrWithoutAHeadset(bool editor)
    {
        Build(editor);
        if (editor) OpenVR.System = new CVRSystem { activityLevel = k_EDeviceActivityLevel_UserInteraction };
        Host.Run(60, 0.5f);
        if (editor) OpenVR.System.activityLevel = k_EDeviceActivityLevel_Idle;
        Host.Run(20 * 60, 0.5f);
        Assert.True(board != null && !pb_Scene.instance.isReload);
        OpenVR.System = null;
    }
}
