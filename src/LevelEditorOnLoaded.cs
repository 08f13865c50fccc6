using GILES;

/// <summary>
/// Remembers the last loaded level (name and JSON) for replays, names the user's trainings after it, and starts the level's start action.
/// </summary>
public class LevelEditorOnLoaded : pb_MonoBehaviourSingleton<LevelEditorOnLoaded>
{
    public string lastLoadedName;
    public string lastLoadedJson;

    public void Load(string levelName, string json)
    {
        lastLoadedName = levelName;
        lastLoadedJson = json;
        pb_MonoBehaviourSingleton<pb_Scene>.instance.currentLevelName = levelName;
        pb_MonoBehaviourSingleton<SavedUser>.instance.levelName = levelName;
        pb_Scene.LoadLevel(json, false);
    }

    public void HotFixForStartWithMoreStartActions()
    {
        // A start action without endpoints removes itself; the first one with endpoints plays instead.
        foreach (StartAction s in FindObjectsOfType<StartAction>())
            if (s.inPuts != null && s.outPuts != null)
            {
                s.Play();
                return;
            }
    }
}
