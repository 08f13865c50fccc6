/*
 * Turns uploaded CAD bytes into Unity mesh objects under the pb_Scene root, which Start caches as
 * parent. The parser is picked by file extension among STP, STL and 3DXML parsers. A model with
 * parts becomes an "UploadedModel" container with one positioned and rotated "ModelPart" child per
 * part; otherwise a model with triangles and vertices becomes a single mesh object. Create
 * supplies objects with a useMaterial renderer and an empty mesh, UpdateMesh fills them with
 * axis-converted geometry, and SetupGameObject adds the stage components through the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BasicLoader;
using BasicLoader.Interface;
using CADLoader;
using System.IO;
using STLLoader;
using STPLoader;
using ThreeDXMLLoader;
using AForge.Math;

public class RuntimeCADLoader : MonoBehaviour
{
    public Material useMaterial;

    CADLoader.CADLoader _loader;
    Transform parent;
    private void Start()
    {
        parent = GILES.pb_MonoBehaviourSingleton<GILES.pb_Scene>.instance.transform;
    }

    public void LoadUploadedModel(byte[] bytearray, string filename)
    {
        // A new parser set is built on each call.
        _loader
            = new CADLoader.CADLoader(new List<IParser>
            {
                STPLoader.ParserFactory.Create(),
                STLLoader.ParserFactory.Create(),
                ThreeDXMLLoader.ParserFactory.Create()
            });
        var loader = BasicLoader.LoaderFactory.CreateStreamLoader(new MemoryStream(bytearray));
        var cadType = BasicLoader.CADTypeUtils.FromFileExtension(filename);
        IModel model = _loader.Load(cadType, loader);
        int triangles = 0;
        int vertices = 0;
        // The counts are read inside the try, so a missing collection is swallowed; any count not
        // reached stays 0. If Triangles throws, both counts stay 0 and a model without parts ends
        // in the invalid-model popup.
        try
        {
            Debug.Log("model.Triangles.Count: " + model.Triangles.Count);
            triangles = model.Triangles.Count;
            Debug.Log("model.Vertices.Count: " + model.Vertices.Count);
            vertices = model.Vertices.Count;
            Debug.Log("model.Parts.Count: " + model.Parts.Count);     //If the file has a structural tree, you may access to information about the file parts
            Debug.Log("model.Facets.Count: " + model.Facets.Count);   //If the file is binary, you may access to its facets count
        }
        catch (Exception e)
        {
            //Fail silently
        }
        // Parts take priority over the flat mesh, so per-part position and rotation are kept.
        if (model.Parts != null && model.Parts.Count > 0)
        {
            GameObject go = new GameObject("UploadedModel");
            go.transform.parent = parent;
            foreach (IPart part in model.Parts)
            {
                var g = Create("ModelPart");
                UpdateMesh(g, part);
                g.transform.parent = go.transform;
            }
            SetupGameObject(go);
        }
        else if (triangles != 0 && vertices != 0)
        {
            GameObject go = Create("UploadedModel");
            UpdateMesh(go, model);
            go.transform.parent = parent;
            SetupGameObject(go);
        }
        else
        {
            GILES.pb_MonoBehaviourSingleton<PopupManager>.instance
                .ShowPopup("Invalid model", "The model was empty, or not recognizable. Try to save models as ASCII.");
        }
        // The stream loader is closed after whichever branch ran.
        loader.Close();
    }
    /// <summary>
    /// Recurses depth first, so every object in the hierarchy, not just direct children, receives
    /// AutoStageItem, Positioner and JSONPositioner.
    /// </summary>
    void SetupGameObject(GameObject go)
    {
        go.AddComponent<AutoStageItem>();
        go.AddComponent<Positioner>();
        go.AddComponent<JSONPositioner>();
        if (go.transform.childCount > 0)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                if (go.transform.GetChild(i).childCount > 0)
                {
                    SetupGameObject(go.transform.GetChild(i).gameObject);
                }
                go.transform.GetChild(i).gameObject.AddComponent<AutoStageItem>();
                go.transform.GetChild(i).gameObject.AddComponent<Positioner>();
                go.transform.GetChild(i).gameObject.AddComponent<JSONPositioner>();
            }
        }
    }
    public GameObject Create(string name)
    {

        GameObject go = new GameObject(name);
        var mesh = go.transform.GetComponent<MeshFilter>();
        // A fresh GameObject has only a Transform, so this check always adds both components.
        if (!go.transform.GetComponent<MeshFilter>() || !go.transform.GetComponent<MeshRenderer>())
        {
            go.transform.gameObject.AddComponent<MeshFilter>();
            go.transform.gameObject.AddComponent<MeshRenderer>();
        }
        go.transform.GetComponent<MeshRenderer>().material = useMaterial;
        Mesh nmesh = new Mesh();
        go.transform.GetComponent<MeshFilter>().mesh = nmesh;
        return go;
    }

    public static void UpdateMesh(GameObject gameObject, IModel model)
    {


        Mesh mesh = gameObject.transform.GetComponent<MeshFilter>().mesh;

        // Coordinates are converted with Y and Z swapped, so the model's up axis becomes Unity's
        // up axis. The swap mirrors the model, so the index order is reversed to keep the
        // triangles facing outward.
        mesh.vertices = model.Vertices.Select(ToUnity).ToArray();
        // Reversing the whole index array also reverses each triangle's winding: [0,1,2,3,4,5]
        // becomes [5,4,3,2,1,0], which are the triangles (5,4,3) and (2,1,0).
        mesh.triangles = model.Triangles.Reverse().ToArray();


        mesh.RecalculateNormals();
        gameObject.GetComponent<MeshFilter>().mesh = mesh;
    }

    public static void UpdateMesh(GameObject gameObject, IPart model)
    {
        Mesh mesh = gameObject.transform.GetComponent<MeshFilter>().mesh;

        mesh.vertices = model.Vertices.Select(ToUnity).ToArray();
        mesh.triangles = model.Triangles.Reverse().ToArray();

        mesh.RecalculateNormals();
        gameObject.GetComponent<MeshFilter>().mesh = mesh;
        // The position uses the same Y/Z swap as the vertices.
        gameObject.transform.position = ToUnity(model.Position);
        float pitch;
        float yaw;
        float roll;
        // Angles come out in radians and are converted to degrees for Quaternion.Euler, with pitch
        // on x, yaw on y and roll on z.
        model.Rotation.ExtractYawPitchRoll(out yaw, out pitch, out roll);
        pitch *= Mathf.Rad2Deg;
        yaw *= Mathf.Rad2Deg;
        roll *= Mathf.Rad2Deg;
        gameObject.transform.rotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3
        {
            y = yaw,
            x = pitch,
            z = roll
        });
    }

    /// <summary>
    /// Swaps Y and Z, so (1, 2, 3) becomes (1, 3, 2).
    /// </summary>
    private static UnityEngine.Vector3 ToUnity(AForge.Math.Vector3 v3)
    {
        return new UnityEngine.Vector3
        {
            x = v3.X,
            z = v3.Y,
            y = v3.Z
        };
    }
}
