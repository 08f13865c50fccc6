// Stand-in for the GILES runtime level editor (GILES.Interface): hierarchy, prefab browser, toolbar button, file dialog, modal window.
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace GILES.Interface
{
    public class pb_Hierarchy : pb_MonoBehaviourSingleton<pb_Hierarchy>
    {
        public int rebuildCount;

        public void RebuildInspector()
        {
            rebuildCount++;
        }
    }

    public class pb_PrefabBrowserItemButton : MonoBehaviour
    {
        public string fullFilePath;
        public GameObject asset;
        public bool global;
    }

    public class pb_PrefabBrowser : pb_MonoBehaviourSingleton<pb_PrefabBrowser>
    {
        public enum LoadPanel
        {
            Models
        }

        public GameObject Sounds;

        protected override void Awake()
        {
            base.Awake();
            Reload(false);
        }

        public void AddGameObject(GameObject go, LoadPanel panel, string path, bool global)
        {
            pb_PrefabBrowserItemButton item = new GameObject(go.name).AddComponent<pb_PrefabBrowserItemButton>();
            item.asset = go;
            item.fullFilePath = path;
            item.global = global;
            item.transform.SetParent(transform, false);
        }

        public void DeleteAsset(GameObject asset)
        {
            foreach (pb_PrefabBrowserItemButton item in GetComponentsInChildren<pb_PrefabBrowserItemButton>(true))
                if (item.asset == asset)
                    Destroy(item.gameObject);
        }

        // Rebuilds the sound list (one Text per sound file the player reads, .wav/.aif/.aiff, under the streaming assets) and drops items whose asset is gone.
        public void Reload(bool all)
        {
            foreach (pb_PrefabBrowserItemButton item in GetComponentsInChildren<pb_PrefabBrowserItemButton>(true))
                if (item.asset == null)
                    Destroy(item.gameObject);
            if (Sounds)
                Destroy(Sounds);
            Sounds = new GameObject("Sounds");
            Sounds.transform.SetParent(transform, false);
            string dir = Application.streamingAssetsPath;
            if (!Directory.Exists(dir))
                return;
            string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
            {
                string ext = Path.GetExtension(f).ToLowerInvariant();
                if (ext != ".wav" && ext != ".aif" && ext != ".aiff")
                    continue;
                GameObject t = new GameObject(Path.GetFileName(f));
                t.transform.SetParent(Sounds.transform, false);
                t.AddComponent<Text>().text = Path.GetFileName(f);
            }
        }

        public void ReloadAll()
        {
            Reload(true);
        }

        public IEnumerator RefreshPanel()
        {
            yield return null;
            Reload(false);
        }
    }

    public class pb_ToolbarButton : MonoBehaviour
    {
        public virtual string tooltip
        {
            get { return null; }
        }
    }

    public class pb_FileDialog : MonoBehaviour
    {
        public string directory;
        public bool isFileBrowser;
        public string filePattern;
        Action<string> onSave;

        public void SetDirectory(string dir)
        {
            directory = dir;
        }

        public void AddOnSaveListener(Action<string> listener)
        {
            onSave += listener;
        }

        // The host presses save: listeners get the full path, then the modal window closes.
        public void Save(string name)
        {
            if (onSave != null)
                onSave(Path.Combine(directory, name));
            pb_ModalWindow.Hide();
        }
    }

    public class pb_ModalWindow : pb_MonoBehaviourSingleton<pb_ModalWindow>
    {
        public GameObject content;
        public string title;

        public static void SetContent(GameObject go)
        {
            instance.content = go;
            go.transform.SetParent(instance.transform, false);
        }

        public static void SetTitle(string t)
        {
            instance.title = t;
        }

        public static void Show()
        {
            instance.gameObject.SetActive(true);
        }

        public static void Hide()
        {
            if (instance.content)
                Destroy(instance.content);
            instance.gameObject.SetActive(false);
        }
    }
}
