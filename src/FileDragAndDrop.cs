/*
 * Imports files dropped on the window. The lowercased extension sends each path to the CAD loader,
 * to the model loader, or into a copy under the streaming assets folder. After the whole drop, the
 * prefab browser is reloaded one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GILES;
using GILES.Interface;
using UnityEngine;

// Imports files dropped on the window: models, CAD files, or assets copied into the streaming assets.
public class FileDragAndDrop : pb_MonoBehaviourSingleton<FileDragAndDrop>
{
    static readonly string[] ModelExts = { ".obj", ".fbx", ".gltf", ".glb", ".dae", ".3ds", ".ply", ".3mf", ".zip" };
    static readonly string[] CadExts = { ".stl", ".stp", ".step", ".3dxml" };

    public void OnFiles(List<string> paths, B83.Win32.POINT point)
    {
        foreach (var path in paths)
        {
            // Lowercasing lets ".STL" match ".stl".
            var ext = Path.GetExtension(path).ToLower();
            // The model loader's last argument is true only when exactly one file was dropped.
            if (System.Array.IndexOf(CadExts, ext) >= 0)
                FindObjectOfType<RuntimeCADLoader>().LoadUploadedModel(File.ReadAllBytes(path), path);
            else if (System.Array.IndexOf(ModelExts, ext) >= 0)
                FindObjectOfType<RuntimeTriLibLoader>().LoadFromMemory(File.ReadAllBytes(path), path, null, paths.Count == 1);
            else
            {
                var dest = Path.Combine(Application.streamingAssetsPath, Path.GetFileName(path));
                // Comparing full paths skips copying a file onto itself. Otherwise any existing
                // file of that name is overwritten.
                if (Path.GetFullPath(dest) != Path.GetFullPath(path))
                    File.Copy(path, dest, true);
            }
        }
        // One rebuild runs per drop, not one per file.
        StartLateRebuild(false);
    }

    public void StartLateRebuild(bool all)
    {
        StartCoroutine(LateRebuild(all));
    }

    IEnumerator LateRebuild(bool all)
    {
        // Waiting one frame lets the import work of this frame finish before Reload runs.
        yield return null;
        pb_PrefabBrowser.instance.Reload(all);
    }
}
