// Stand-in for the GILES runtime level editor (GILES.pb_Selection, pb_SelectionHandle, Tool): the editor's selection and handle tool.
using UnityEngine;

namespace GILES
{
    public enum Tool
    {
        None,
        Position
    }

    public static class pb_Selection
    {
        public static GameObject activeGameObject { get; private set; }

        public static void SetSelection(GameObject go)
        {
            activeGameObject = go;
        }

        public static void Clear()
        {
            activeGameObject = null;
        }
    }

    public class pb_SelectionHandle : pb_MonoBehaviourSingleton<pb_SelectionHandle>
    {
        public Tool tool;

        public void SetTool(Tool t)
        {
            tool = t;
        }
    }
}
