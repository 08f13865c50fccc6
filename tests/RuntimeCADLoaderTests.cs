/*
 * Checks the CAD loader on an STL file, an invalid STEP file and a 3DXML archive. The result must
 * sit under an "UploadedModel" object at the scene root. Every transform in it must carry the
 * staging and positioning components. The loader swaps Y and Z, and a bad file opens an "Invalid
 * model" popup.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using GILES;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuntimeCADLoaderTests : Scene
{
    /// <summary>
    /// An ASCII STL holding a single triangle.
    /// </summary>
    internal static readonly byte[] Stl = Encoding.ASCII.GetBytes("solid vertex 0 0 0 vertex 1 2 3 vertex 0 1 0");
    readonly RuntimeCADLoader loader;

    public RuntimeCADLoaderTests() { loader = new GameObject().AddComponent<RuntimeCADLoader>(); Host.Frame(); }

    /// <summary>
    /// Builds a zip archive in memory from (entry name, text) pairs; the archive is disposed before
    /// ToArray so that the archive is complete.
    /// </summary>
    internal static byte[] Zip(params (string, string)[] f)
    {
        var z = new MemoryStream();
        using (var a = new ZipArchive(z, ZipArchiveMode.Create))
            foreach (var (n, x) in f)
                using (var w = new StreamWriter(a.CreateEntry(n).Open())) w.Write(x);
        return z.ToArray();
    }

    static Transform Staged()
    {
        // Fails the test if any transform in the staged model lacks one of the three components.
        var go = pb_Scene.instance.transform.Find("UploadedModel");
        foreach (var t in go.GetComponentsInChildren<Transform>())
            Assert.True(t.GetComponent<AutoStageItem>() && t.GetComponent<Positioner>() && t.GetComponent<JSONPositioner>());
        return go;
    }

    [Fact]
    public void StlBecomesStagedMeshYZSwappedStepInvalidModel()
    {
        loader.LoadUploadedModel(Stl, "C:\\a.STL");
        var mesh = Staged().GetComponent<MeshFilter>().mesh;
        // Vertex (1, 2, 3) comes out as (1, 3, 2); swapping two axes mirrors the mesh, and the
        // triangle order is reversed from 0, 1, 2 to 2, 1, 0.
        Assert.Equal(new Vector3(1, 3, 2), mesh.vertices[1]);
        Assert.Equal(new[] { 2, 1, 0 }, mesh.triangles);
        // One zero byte with a .step extension produces the "Invalid model" popup.
        loader.LoadUploadedModel(new byte[1], "p.step");
        Assert.Equal("Invalid model", PopupManager.instance.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void ThreeDXmlPartsBecomePlacedRotatedStagedChildren()
    {
        const string rep = "<Rep><Faces><Face triangles='0 1 2'/></Faces><VertexBuffer><Positions>0 0 0,1 0 0,0 1 0</Positions></VertexBuffer></Rep>";
        // The manifest points reference 2 at a.3DRep and places an instance using a matrix whose
        // last three numbers are the translation (1, 2, 3).
        loader.LoadUploadedModel(Zip(("a.3DRep", rep), ("b.3DRep", rep), ("p", "<M><ReferenceRep id='2' associatedFile='a.3DRep'/><InstanceRep>" +
            "<IsAggregatedBy>1</IsAggregatedBy><IsInstanceOf>2</IsInstanceOf></InstanceRep><Instance3D><IsInstanceOf>1</IsInstanceOf>" +
            "<RelativeMatrix>0 1 0 -1 0 0 0 0 1 1 2 3</RelativeMatrix></Instance3D></M>")), "m.3dxml");
        var go = Staged();
        Assert.Equal(new[] { "ModelPart", "ModelPart" }, go.Cast<Transform>().Select(p => p.name));
        // After the Y/Z swap, the translation (1, 2, 3) places the first part at (1, 3, 2),
        // rotated 90° about z.
        Assert.Equal(new Vector3(1, 3, 2), go.GetChild(0).position);
        Assert.True(go.GetChild(0).rotation == Quaternion.Euler(0, 0, 90));
    }
}
