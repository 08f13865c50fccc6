/*
 * Deletes an uploaded asset after a yes/no confirmation. The parent browser item's file is removed
 * from disk, every TagCloud sharing its file path is destroyed, and the prefab browser drops the
 * asset and reloads.
 */
using GILES;
using GILES.Interface;
using NaughtyAttributes;
using System.IO;
using UnityEngine;

public class ResourceDeleter : MonoBehaviour
{
    [Button]
    public void Delete()
    {
        pb_MonoBehaviourSingleton<YesNoPopupManager>.instance
            .ShowPopup(Macro.T ("CONFIRM_DIALOG"), Macro.T ("CONFIRM_DELETE"));
        pb_MonoBehaviourSingleton<YesNoPopupManager>.instance
            .InvokeOnYes(ActualDelete);
    }

    void ActualDelete()
    {
        var prefab = GetComponentInParent<pb_PrefabBrowserItemButton>();
        // Items without a file path are left untouched.
        if (prefab.fullFilePath != "")
        {
            var cloud = prefab.asset.GetComponent<TagCloud>();
            if (cloud)
            {
                //We have to find ALL of the clouds with this property, because of duplicated prefabs
                foreach (TagCloud tc in FindObjectsOfType<TagCloud>(true))
                {
                    // Matched by filePath, which RuntimeTriLibLoader sets to the uploaded file
                    // name; the search includes inactive objects.
                    if (tc.filePath == cloud.filePath)
                    {
                        Destroy(tc.gameObject);
                    }
                }
            }
            File.Delete(prefab.fullFilePath);
            pb_PrefabBrowser.instance.DeleteAsset(prefab.asset);
            Destroy(prefab.asset);
            Destroy(transform.parent.gameObject);
            pb_PrefabBrowser.instance.Reload(false);
        }
    }
}
