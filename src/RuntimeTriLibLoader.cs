/*
 * Loads uploaded model bytes with TriLib on the calling thread, either as a zip archive or by file
 * extension, under the given wrapper or the pb_Scene root. The loaded root is renamed to the file
 * name without its folder and tagged with a TagCloud and an UploadedFile holding the raw bytes. It
 * then passes through ComponentAdder, which walks the hierarchy adding colliders and adjusting
 * materials. The result is registered in the prefab browser, either directly or after the user
 * picks global or local upload. Collider threads are kept in workerThreads so OnDestroy can abort
 * them.
 */
using GILES;
using GILES.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TriLibCore;
using UnityEngine;
using UnityEngine.Networking;

public class RuntimeTriLibLoader : MonoBehaviour
{
    public bool useAdvancedColliderGeneration;

    private List<Thread> workerThreads = new List<Thread>();
    public void ModelFromURL(string url, bool modelEditor = false)
    {

    }
    public void LoadFromMemory(byte[] data, string filename, GameObject wrapper = null, bool singleModel = false, bool global = false)
    {
        // Defaults to the pb_Scene object unless a wrapper is given.
        GameObject tempWrapper = pb_MonoBehaviourSingleton<pb_Scene>.instance.gameObject;
        if (wrapper)
        {
            tempWrapper = wrapper;
        }

        var assetLoaderOptions = AssetLoader.CreateDefaultLoaderOptions(false);
        GameObject go = null;
        try
        {
            // Takes the text after the last dot, lowercased, so "Part.FBX" gives "fbx"; a name
            // with no dot yields the whole name.
            string fileExt = filename.Substring(filename.LastIndexOf('.') + 1).ToLower();
            if(fileExt == "zip")
            {
                go = AssetLoaderZip.LoadModelFromZipStreamNoThread(new MemoryStream(data), OnError, tempWrapper, assetLoaderOptions, null, fileExt).RootGameObject;
            }
            else
            {
                go = AssetLoader.LoadModelFromStreamNoThread(new MemoryStream(data), filename, fileExt, OnError, tempWrapper, assetLoaderOptions, null).RootGameObject;
            }
            // Without a root object nothing is named, tagged or registered.
            if (!go) return;
            try
            {
                // Keeps the text after the last backslash, so "models\\a.fbx" becomes "a.fbx";
                // without a backslash the name is unchanged.
                go.name = filename.Remove(0, filename.LastIndexOf("\\") + 1);
            } 
            catch (Exception e) {
                go.name = filename;
            }

            var tc = go.AddComponent<TagCloud>();
            // ResourceDeleter later matches TagClouds by this filePath when deleting the asset.
            tc.filePath = filename;
            tc.TryLoad();
            go.AddComponent<RenameObject>();
            ComponentAdder(go);
            var uf = go.AddComponent<UploadedFile>();
            uf.modelData = data;
            uf.fileName = filename;
            uf.global = global;
            // For a single upload, registration waits for the popup: yes registers the model as
            // global and no as local, overriding the global argument.
            if (singleModel)
            {
                FileDragAndDrop.instance.StartLateRebuild(false);
                StartCoroutine(pb_PrefabBrowser.instance.RefreshPanel());
                pb_MonoBehaviourSingleton<YesNoPopupManager>.instance
                    .ShowPopup("GLOBAL_UPLOAD", "GLOBAL_UPLOAD_TEXT", "GLOBAL", "LOCAL");

                pb_MonoBehaviourSingleton<YesNoPopupManager>.instance.InvokeOnNo(() =>
                {
                    uf.global = false;
                    pb_PrefabBrowser.instance?.AddGameObject(go, pb_PrefabBrowser.LoadPanel.Models, filename, false);
                    pb_PrefabBrowser.instance?.ReloadAll();
                });
                pb_MonoBehaviourSingleton<YesNoPopupManager>.instance.InvokeOnYes(() =>
                {
                    uf.global = true;
                    pb_PrefabBrowser.instance?.AddGameObject(go, pb_PrefabBrowser.LoadPanel.Models, filename, true);
                    pb_PrefabBrowser.instance?.ReloadAll();
                });
            }
            else
            {
                // Other loads register immediately with the global argument.
                pb_PrefabBrowser.instance?.AddGameObject(go, pb_PrefabBrowser.LoadPanel.Models, filename, global);
            }
        }
        catch (Exception e)
        {
            // Any exception during loading or setup is shown to the user instead of propagating.
            pb_MonoBehaviourSingleton<PopupManager>.instance
                .ShowPopup("Error loading file", e.Message);
        }
    }

    private void OnError(IContextualizedError contextualizedError)
    {
        // Errors are reported only outside the main loading phase; during that phase they are not
        // shown.
        if (!pb_MonoBehaviourSingleton<LoadingManager>.instance.MainLoading)
        {
            pb_MonoBehaviourSingleton<PopupManager>.instance
                .ShowPopup("Error loading file", contextualizedError.GetInnerException().Message);
            pb_MonoBehaviourSingleton<LoadingManager>.instance.HideWindow(false);
        }
    }
    void ComponentAdder (GameObject go)
    {

        // Only objects with a MeshFilter and no collider get one, so existing colliders are kept.
        if (useAdvancedColliderGeneration)
        {
            if (go.GetComponent<MeshFilter>() && !go.GetComponent<Collider>())
            {
                VHACD vHACD = go.AddComponent<VHACD>();
                vHACD.m_parameters.InitFast();
                // The convex decomposition runs on a background thread, so the process can exit
                // without waiting for it, and the thread is recorded for OnDestroy.
                Thread workerThread = new Thread(vHACD.GenerateConvexMeshes);
                workerThreads.Add(workerThread);
                workerThread.IsBackground = true;
                workerThread.Start();
            }
        }
        else
        {
            if (go.GetComponent<MeshFilter>() && !go.GetComponent<Collider>())
            {
                go.AddComponent<MeshCollider>().convex = true;

            }
        }
        if (go.GetComponent<MeshRenderer>())
        {
            foreach (Material mat in go.GetComponent<MeshRenderer>().materials)
            {
                if (mat.mainTexture == null)
                {
                    // Materials with no main texture get the "2k_white" texture from Resources.
                    mat.mainTexture = Resources.Load<Texture>("2k_white");
                }
                //Fix shininess values, because sometimes they are off
                if (mat.HasProperty("_Glossiness"))
                {
                    float glossiness = mat.GetFloat("_Glossiness");
                    // Values are passed through Macro.MinMaxClamp with bounds 0 and 1.
                    mat.SetFloat("_Glossiness", Macro.MinMaxClamp(glossiness, 0, 1));
                }
                if (mat.HasProperty("_Metallic"))
                {
                    float metallic = mat.GetFloat("_Metallic");
                    mat.SetFloat("_Metallic", Macro.MinMaxClamp(metallic, 0, 1));
                }
            }
        }

        //Run it on children too, since TriLib get a bit weird sometimes
        for(int i = 0; i < go.transform.childCount; i++)
        {
            ComponentAdder(go.transform.GetChild(i).gameObject);
        }
    }

    private void OnDestroy()
    {
        foreach (var thread in workerThreads)
        {
            try
            {
                // Exceptions from Abort are swallowed so the remaining threads are still tried.
                thread.Abort();
            }
            catch (Exception e)
            {

            }

        }

    }
}
