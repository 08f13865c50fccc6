// The start: does the engine's part for one small level and no more. It builds the managers, a
// signed-in user and the level as the scene and the level editor would, plays the start action and
// runs frames with the gaze (the eye tracker's part) on the box until the check fires.
using System;
using System.IO;
using GILES;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        Host.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "vr-example", Guid.NewGuid().ToString("N")));

        // The scene's managers and hand models.
        new GameObject("LeftHandModelMask").AddComponent<HackedHand>();
        new GameObject("RightHandModelMask").AddComponent<HackedHand>();
        var gaze = new GameObject("GazePickupHelper").AddComponent<GazePickupHelper>();
        var saved = pb_MonoBehaviourSingleton<SavedUser>.instance;
        saved.currentUser = UserManager.instance.GetUserByName("trainee");
        LevelEditorOnLoaded.instance.Load("Example level", "[]");

        // The level as the editor builds it: Start -> Check (look at the box) -> ShowHide (hide the box).
        var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        box.name = "Box";
        string hash = box.AddComponent<HashHolder>().Hash;
        var start = Node<StartAction>("Start", 0);
        var check = Node<CheckAction>("Check", 1);
        check.gop = Slot(check);
        check.timeToWatch = 1;
        check.selectedHash = hash;
        var hide = Node<ShowHideAction>("Hide", 1);
        hide.gop = Slot(hide);
        hide.title = hide.gameObject.AddComponent<Text>();
        hide.OnValueChanged(true);
        hide.selectedHash = hash;
        Controller.Instance.Connect(start.outPuts[0].name, check.inPuts[0].name);
        Controller.Instance.Connect(check.outPuts[0].name, hide.inPuts[0].name);
        Host.Frame();

        var steps = new ActionObject[] { check, hide };
        var seen = new Color[steps.Length];
        for (int i = 0; i < steps.Length; i++) seen[i] = steps[i].statusImg.color;
        Console.WriteLine("Start: played by " + saved.currentUser.Value.Username);
        start.Play();
        for (int frame = 0; frame < 500; frame++)
        {
            for (int i = 0; i < steps.Length; i++)
                if (steps[i].statusImg.color != seen[i])
                {
                    seen[i] = steps[i].statusImg.color;
                    Console.WriteLine(steps[i].name + ": " + (seen[i] == Color.yellow ? "triggered" : "done") + " at " + Time.time.ToString("0.00") + " s");
                }
            if (!box.activeSelf) break;
            gaze.target = box;
            Host.Frame();
        }
        Console.WriteLine("Box: " + (box.activeSelf ? "shown" : "hidden"));
    }

    static T Node<T>(string name, int ins) where T : ActionObject
    {
        var node = new GameObject(name);
        node.AddComponent<Image>();
        var action = node.AddComponent<T>();
        action.statusImg = Child(node, name + " status").AddComponent<Image>();
        action.inPuts = new GameObject[ins];
        if (ins > 0) action.inPuts[0] = Child(node, name + " in");
        action.outPuts = new[] { Child(node, name + " out") };
        return action;
    }

    static GameObjectPreview Slot(ActionObject node)
    {
        var slot = Child(node.gameObject, "Drop slot");
        slot.AddComponent<ObjectDroppedEvent>().NameText = slot.AddComponent<Text>();
        return slot.AddComponent<GameObjectPreview>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }
}
