/*
 * Drives a scene action that shows or hides one chosen GameObject when the action is triggered.
 * The target is chosen through a selector canvas or restored from a saved hash that HashingManager
 * resolves. A preview widget (gop) displays the target, and a toggle sets whether a trigger hides
 * or shows it. SetActualState captures the target's starting active state, and
 * RestoreOriginalState later puts that state back. The target and its hash are written through
 * ISerializable, with a stored-hash fallback whenever the live object is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;
using UnityEngine.UI;
using GILES;

public class ShowHideAction : ActionObject, ISerializable
{

    public Text title;

    public GameObjectPreview gop;
    /// <summary>
    /// True means a trigger hides the target and false means it shows it; Triggered applies the
    /// inverse to SetActive.
    /// </summary>
    internal bool Show;

    public Toggle showHideToggle;
    /// <summary>
    /// Set only once SetActualState has captured a state, so RestoreOriginalState never applies the
    /// default originalState to an object that was never measured.
    /// </summary>
    bool _setupOk;
    public string canvasSelectorName = "Canvas_selector";

    [SerializeField]
    internal GameObject selectedGO;

    /// <summary>
    /// Hash used to find the target again through HashingManager after load or after the object
    /// reference is lost; empty means no target.
    /// </summary>
    public string selectedHash = "";

    bool originalState = true;

    GameObject canvasSelector;
    GameObject canvasHierarchy;
    GameObject canvas;

    public ShowHideAction(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        selectedGO = (GameObject)info.GetValue("selectedGO", typeof(GameObject));
        Show = info.GetBoolean("Show");

        // The hash entry is optional because older saves may lack it, so the entries are scanned
        // instead of calling GetString directly, which throws on a missing name.
        var enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Name == "selectedGOHash")
            {
                selectedHash = info.GetString("selectedGOHash");
                break;
            }
        }
    }

    public void OnValueChanged(bool value)
    {
        Show = value;
        // The label names the opposite of the state that a trigger produces: Show = true makes the
        // label read "Hide".
        title.text = Show == false ? Macro.T("Show") : Macro.T("Hide");
    }

    public override void Triggered(string id)
    {
        statusImg.color = Color.green;
        // Uses GetGameObject so a lost reference is looked up again by hash before the target is
        // switched.
        GameObject go = GetGameObject();
        if (go != null)
            go.SetActive(Show == false);
        
    }

    /// <summary>
    /// GameObject beállítása
    /// </summary>
    public void SetGameObject(GameObject go)
    {
        if (go == null)
            return;
        // A preview that already holds an asset is reinitialized; an empty preview gets its first
        // Initialize.
        bool wasntNull = gop.asset != null;
        gop.asset = go;
        if (!gop.enabled)
            gop.enabled = true;

        if (wasntNull)
        {
            gop.ReInitialize();
        }
        else
        {
            gop.Initialize();
        }

        selectedGO = go;
        // A fresh UnityEvent replaces any earlier one, so only the one listener set here stays
        // attached.
        gop.OnAssetNull = new UnityEvent();
        gop.OnAssetNull.AddListener(OnAssetIsNullCallback);
        GetComponentInChildren<ObjectDroppedEvent>().NameText.text = go.name;
    }

    public void RestoreOriginalState()
    {
        if (!_setupOk) return;
        try
        {
            selectedGO?.SetActive(originalState);
        }
        catch (Exception e)
        {

            // Accessing a destroyed object can throw here; the target is looked up again by hash
            // and the captured state applied if it is found.
            SetGameObject(selectedHash);
            if (selectedGO) selectedGO.SetActive(originalState);
        }
    }

    /// <summary>
    /// Must run before RestoreOriginalState can do anything. Example: a target that is active at
    /// setup with Show = true is recorded as active, then deactivated.
    /// </summary>
    public void SetActualState()
    {
        if (selectedGO)
        {
            originalState = selectedGO.activeSelf;

            _setupOk = true;
        }

        if (selectedGO) selectedGO.SetActive(Show == false);
    }



    /// <summary>
    /// Coroutine that waits for the end of the current frame, then resolves the target from the
    /// hash and syncs the label and toggle with Show.
    /// </summary>
    public IEnumerator SetGameObjectJob(string hash)
    {
        yield return new WaitForEndOfFrame();

        SetGameObject(hash);
        title.text = Show == false ? Macro.T("Show") : Macro.T("Hide");
        showHideToggle.isOn = Show;
    }

    public override void Deactivate()
    {
        // Drops only the cached reference; selectedHash remains, so a later GetGameObject can
        // resolve the target again.
        selectedGO = null;
    }

    public void SetGameObject(string hash)
    {
        if (hash == "")
            return;

        bool wasntNull = gop.asset != null;
        gop.asset = pb_MonoBehaviourSingleton<HashingManager>.instance
            .GetGOFromHash(hash);
        // An unknown hash leaves gop.asset null and stops here, so selectedGO and the label keep
        // their earlier values.
        if (gop.asset == null)
            return;

        if (!gop.enabled)
            gop.enabled = true;

        if (wasntNull)
        {
            gop.ReInitialize();
        }
        else
        {
            gop.Initialize();
        }

        selectedGO = gop.asset;
        gop.OnAssetNull = new UnityEvent();
        gop.OnAssetNull.AddListener(OnAssetIsNullCallback);
        GetComponentInChildren<ObjectDroppedEvent>().NameText.text = gop.asset.name;
    }

    /// <summary>
    /// Registered on the preview's OnAssetNull, so a preview whose asset vanished is refilled
    /// through the hash lookup.
    /// </summary>
    void OnAssetIsNullCallback()
    {
        gop.asset = GetGameObject();
    }

    /// <summary>
    /// Confirm handler wired by TriggerSelection. It takes the current editor selection, then
    /// undoes every change TriggerSelection made: canvases, button listeners, tool and the
    /// Hierarchy parent.
    /// </summary>
    public void SetSelectedGO()
    {
        SetGameObject(pb_Selection.activeGameObject);
        canvasSelector.GetComponent<Canvas>().enabled = false;
        GetComponentInParent<Canvas>().enabled = true;
        canvasSelector.transform.GetChild(0).GetComponent<Button>().onClick.RemoveListener(SetSelectedGO);
        canvasSelector.transform.GetChild(1).GetComponent<Button>().onClick.RemoveListener(CancelSelection);
        pb_MonoBehaviourSingleton<pb_SelectionHandle>.instance.SetTool(Tool.Position);
        pb_Selection.Clear();
        canvasHierarchy.transform.SetParent(canvas.transform, false);
    }

    public void CancelSelection()
    {
        canvasSelector.GetComponent<Canvas>().enabled = false;
        GetComponentInParent<Canvas>().enabled = true;
        canvasSelector.transform.GetChild(0).GetComponent<Button>().onClick.RemoveListener(SetSelectedGO);
        canvasSelector.transform.GetChild(1).GetComponent<Button>().onClick.RemoveListener(CancelSelection);
        pb_Selection.Clear();
        pb_MonoBehaviourSingleton<pb_SelectionHandle>.instance.SetTool(Tool.Position);
        canvasHierarchy.transform.SetParent(canvas.transform, false);
    }

    /// <summary>
    /// Starts picking a target. The Hierarchy panel moves under the selector canvas and this
    /// action's canvas is hidden. Child 0 of the selector confirms through SetSelectedGO, child 1
    /// cancels through CancelSelection, and both remove these listeners again. It stops with an
    /// error log, changing nothing, if any of the three objects is missing.
    /// </summary>
    public void TriggerSelection()
    {
        canvas = GameObject.Find("Canvas");
        if (canvas == null)
        {
            Debug.LogError("canvas not found!");
            return;
        }
        // The selector is cached after the first successful lookup; the main canvas and the
        // Hierarchy panel are looked up again on every call.
        if (!canvasSelector)
        {
            canvasSelector = GameObject.Find(canvasSelectorName);
        }
        if (!canvasSelector)
        {
            Debug.LogError(canvasSelectorName + " not found!");
            return;
        }
        canvasHierarchy = GameObject.Find("Hierarchy");
        if (canvasHierarchy == null)
        {
            Debug.LogError("Hierarchy not found!");
            return;
        }
        canvasHierarchy.transform.SetParent(canvasSelector.transform, false);
        GetComponentInParent<Canvas>().enabled = false;
        canvasSelector.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(SetSelectedGO);
        canvasSelector.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(CancelSelection);
        canvasSelector.GetComponent<Canvas>().enabled = true;
        pb_MonoBehaviourSingleton<pb_SelectionHandle>.instance.SetTool(Tool.None);
    }

    [CanBeNull]
    public GameObject GetGameObject()
    {
        if (selectedGO == null)
            SetGameObject(selectedHash);
        return selectedGO;
    }

    [Button]
    void ReSetGO()
    {
        SetGameObject(selectedHash);
    }

    /// <summary>
    /// Hides the base GetObjectData with new, so the extra fields are written only when the call is
    /// made through this type.
    /// </summary>
    public new void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        if (!selectedGO)
            SetGameObject(selectedHash);
        info.AddValue("selectedGO", selectedGO, typeof(GameObject));
        info.AddValue("Show", Show, typeof(bool));

        // The hash is read from the live object's HashHolder. A missing object or component makes
        // this throw, and the stored selectedHash is written instead.
        try
        {
            info.AddValue("selectedGOHash", selectedGO.GetComponent<HashHolder>().Hash, typeof(string));
        }
        catch (Exception e)
        {
            info.AddValue("selectedGOHash", selectedHash, typeof(string));
        }
    }
}
