using GILES;
using UnityEngine;
using UnityEngine.UI;

/// Builds what the scene and the level editor build: action nodes with their endpoints, the signed-in user.
public static class Level
{
    /// An action node as the editor places it: a status image and endpoint children named by their ids.
    public static T Node<T>(string name, int ins = 1, int outs = 1) where T : ActionObject
    {
        var go = new GameObject(name);
        go.AddComponent<Image>();
        var status = new GameObject(name + "-status").AddComponent<Image>();
        status.transform.SetParent(go.transform);
        T action = go.AddComponent<T>();
        action.statusImg = status;
        action.inPuts = Ends(go, name + "-in", ins);
        action.outPuts = Ends(go, name + "-out", outs);
        return action;
    }

    static GameObject[] Ends(GameObject node, string prefix, int count)
    {
        var ends = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            ends[i] = new GameObject(prefix + i);
            ends[i].transform.SetParent(node.transform);
        }
        return ends;
    }

    /// The preview slot a ShowHide or Check node carries in its prefab.
    public static GameObjectPreview Slot(ActionObject node)
    {
        var slot = new GameObject("slot");
        slot.transform.SetParent(node.transform);
        slot.AddComponent<ObjectDroppedEvent>().NameText = slot.AddComponent<Text>();
        return slot.AddComponent<GameObjectPreview>();
    }

    public static void Connect(ActionObject from, int output, ActionObject to, int input)
    {
        Controller.Instance.Connect(from.outPuts[output].name, to.inPuts[input].name);
    }

    /// A user signed in outside the editor, the level opened by its name, the first frame run.
    public static SavedUser SignIn(string levelName = "level1", string user = "trainee")
    {
        var saved = pb_MonoBehaviourSingleton<SavedUser>.instance;
        saved.currentUser = UserManager.instance.GetUserByName(user);
        LevelEditorOnLoaded.instance.Load(levelName, "[]");
        Host.Frame();
        return saved;
    }

    public static GameObject Box(string name = "box")
    {
        var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        box.name = name;
        box.AddComponent<HashHolder>();
        return box;
    }

    /// The gaze helper with the hand masks the scene holds.
    public static GazePickupHelper Gaze()
    {
        new GameObject("LeftHandModelMask").AddComponent<HackedHand>();
        new GameObject("RightHandModelMask").AddComponent<HackedHand>();
        return new GameObject("gaze").AddComponent<GazePickupHelper>();
    }

    public static ThrowableCanDisable Throwable(string name, Vector3 at)
    {
        var go = new GameObject(name);
        go.transform.position = at;
        go.AddComponent<BoxCollider>();
        return go.AddComponent<ThrowableCanDisable>();
    }
}
