/*
 * Runs one training step node in the level graph. Start maps each endpoint name to its object and
 * re-applies saved endpoint ids. Triggered marks the step as running and paints it yellow.
 * TriggerOutput times the step, paints it green and records the time with UserStatManager and
 * SavedUser. It then triggers every action whose input a connection from that output reaches, so a
 * chain of steps runs in one call. Serialization writes the texts, the takt time, the endpoint id
 * maps and the local position, and the deserializing constructor reads these back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GILES;
using TypeReferences;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of every training step: input and output endpoints (named by their ids), timing and status.
/// </summary>
[Serializable]
public class ActionObject : MonoBehaviour, ISerializable, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject[] inPuts;
    public GameObject[] outPuts;
    public Dictionary<string, GameObject> inIDs;
    public Dictionary<string, GameObject> outIDs;
    public List<ClassTypeReference> acceptInputTypes;
    public Image statusImg;
    public string action;
    public string comment;
    public float taktTime;
    public float spentTimeOnAction;
    public float timeInUse;
    public bool setupOk;

    protected bool running;
    float startTime;
    Color baseColor;

    /// <summary>
    /// The action text falls back to the type name, for example "CheckAction". The endpoint maps
    /// are built before setupOk is set.
    /// </summary>
    public virtual void Start()
    {
        if (string.IsNullOrEmpty(action))
            action = GetType().Name;
        inIDs = Ids(inPuts, inIDs);
        outIDs = Ids(outPuts, outIDs);
        setupOk = true;
    }

    /// <summary>
    /// With null endpoints the saved map is returned unchanged. Saved ids are applied only when
    /// their count matches the endpoint count: saved keys "a","b" over two endpoints rename them
    /// "a" and "b" in enumeration order. Otherwise the current names stay. Endpoints that share a
    /// name leave only the last one in the map.
    /// </summary>
    static Dictionary<string, GameObject> Ids(GameObject[] ends, Dictionary<string, GameObject> saved)
    {
        if (ends == null)
            return saved;
        // Saved ids rename the endpoints in order, so the level's connections match again.
        if (saved != null && saved.Count == ends.Length)
        {
            int i = 0;
            foreach (string id in saved.Keys)
                ends[i++].name = id;
        }
        var ids = new Dictionary<string, GameObject>();
        foreach (GameObject end in ends)
            ids[end.name] = end;
        return ids;
    }

    public virtual void Update()
    {
    }

    public virtual void Triggered(string id)
    {
        // TriggerOutput needs this start time to compute spentTimeOnAction. The id argument is not
        // used here.
        startTime = Time.time;
        running = true;
        if (statusImg)
            statusImg.color = Color.yellow;
    }

    public void TriggerOutput(string outputId)
    {
        // A step that was never triggered records 0. One triggered at 2.0 s whose output fires at
        // 3.5 s records 1.5.
        spentTimeOnAction = running ? Time.time - startTime : 0;
        running = false;
        if (statusImg)
            statusImg.color = Color.green;
        pb_MonoBehaviourSingleton<UserStatManager>.instance.TimeSpendList.Add(new UserManager.VRAction
            { actionName = name, actionType = action, timeSpent = spentTimeOnAction });
        pb_MonoBehaviourSingleton<SavedUser>.instance.ActionCompleted(action, spentTimeOnAction, 0, 0, name, comment, taktTime);
        // The lookup also returns connections that end at this id, so only those leaving it are
        // followed. An endpoint with no owning action is skipped by the null-conditional call.
        foreach (Connection c in Controller.Instance.GetConnectionsByEndPointId(outputId))
            if (c.fromId == outputId)
                Controller.Instance.GetActionByInOut(c.toId)?.Triggered(c.toId);
    }

    public virtual void Deactivate()
    {
        running = false;
        if (statusImg)
            statusImg.color = Color.gray;
    }

    public string GetInput(int i)
    {
        // A null inPuts array or an index out of range throws.
        return inPuts[i].name;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // This tints the node's own Image, not statusImg. The color is saved so that pointer exit
        // can restore it.
        Image node = GetComponent<Image>();
        if (!node)
            return;
        baseColor = node.color;
        node.color = new Color(0.5f, 0.8f, 1f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Image node = GetComponent<Image>();
        if (node)
            node.color = baseColor;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("name", name);
        info.AddValue("action", action);
        info.AddValue("comment", comment);
        info.AddValue("taktTime", taktTime);
        info.AddValue("acceptInputTypes", acceptInputTypes, typeof(List<ClassTypeReference>));
        // The maps are rebuilt from the current endpoint names. The null saved map means nothing
        // is renamed while saving.
        info.AddValue("inIDs", Ids(inPuts, null), typeof(Dictionary<string, GameObject>));
        info.AddValue("outIDs", Ids(outPuts, null), typeof(Dictionary<string, GameObject>));
        info.AddValue("localPos", transform.localPosition, typeof(Vector3));
    }

    public ActionObject(SerializationInfo info, StreamingContext context)
    {
        // Each value is read only when its entry is present, so data lacking a key leaves that
        // field at its default.
        foreach (SerializationEntry e in info)
            switch (e.Name)
            {
                case "action": action = info.GetString("action"); break;
                case "comment": comment = info.GetString("comment"); break;
                case "taktTime": taktTime = info.GetSingle("taktTime"); break;
                case "acceptInputTypes":
                    acceptInputTypes = (List<ClassTypeReference>)info.GetValue(e.Name, typeof(List<ClassTypeReference>)); break;
                case "inIDs": inIDs = (Dictionary<string, GameObject>)info.GetValue(e.Name, typeof(Dictionary<string, GameObject>)); break;
                case "outIDs": outIDs = (Dictionary<string, GameObject>)info.GetValue(e.Name, typeof(Dictionary<string, GameObject>)); break;
            }
    }
}
