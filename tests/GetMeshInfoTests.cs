/*
 * Builds a flat plate mesh with two round holes and one lone triangle, then runs GetMeshInfo on
 * it. Each hole is an eight-sided inner ring, of radius 0.005 or 0.004, joined to an outer ring of
 * radius 0.02. GetInfo, which is private and called through reflection, must add one inactive
 * marker child per hole at the hole's world centre, scaled to the hole's diameter. Its gizmos must
 * outline both inner rings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static System.MathF;

public class GetMeshInfoTests : Scene
{
    [Fact]
    public void GetInfoFindsEachHoleOfShortEdgesAndDrawsItsOutline()
    {
        var v = new List<Vector3>();
        var t = new List<int>();
        foreach (var (c, r) in new[] { (new Vector3(.05f, .05f, 0), .005f), (new Vector3(.15f, .05f, 0), .004f) })
        {
            int b = v.Count;
            foreach (float d in new[] { r, .02f })
                for (int k = 0; k < 8; k++)
                    v.Add(c + new Vector3(Cos(k * .7854f), Sin(k * .7854f), 0) * d);
            // Each of the eight segments is two triangles joining inner vertices b+k and b+(k+1)%8
            // to their outer partners at b+8, leaving the inner ring as the hole's boundary.
            for (int k = 0; k < 8; k++)
                t.AddRange(new[] { b + k, b + (k + 1) % 8, b + 8 + k, b + (k + 1) % 8, b + 8 + (k + 1) % 8, b + 8 + k });
        }
        // Indices 32 to 34 follow the two rings' 32 vertices and form a small triangle that
        // touches neither hole.
        v.AddRange(new[] { new Vector3(.1f, .09f, 0), new Vector3(.102f, .09f, 0), new Vector3(.1f, .1f, 0) });
        t.AddRange(new[] { 32, 33, 34 });
        var plate = new GameObject("plate");
        plate.transform.position = new Vector3(-1, -1, -1);
        plate.AddComponent<MeshFilter>().mesh = new Mesh { vertices = v.ToArray(), triangles = t.ToArray() };
        plate.AddComponent<MeshRenderer>();
        var g = plate.AddComponent<GetMeshInfo>();
        (g.Hole, g.HoleSize, g.PercentOfModel, g.t) = (plate, 10, 5, 1);
        g.DrawTheTriangles();
        Assert.True(Abs(g.distanceAB - 15) < 1e-3 && g.TesztC == new Vector3(70, 50, 0));

        // 36 is BindingFlags.Instance (4) plus BindingFlags.NonPublic (32).
        void GetInfo() => typeof(GetMeshInfo).GetMethod("GetInfo", (System.Reflection.BindingFlags)36).Invoke(g, null);
        GetInfo();

        var h = plate.transform;
        Assert.Equal(2, h.childCount);
        for (int i = 0; i < 2; i++)
        {
            var s = h.GetChild(i);
            // Worked value for i = 0: v[0] is (0.055, 0.05, 0); subtracting the radius 0.005 on x
            // and the plate offset gives the centre (-0.95, -0.95, -1), and the scale is the
            // diameter 0.01.
            Assert.True(!s.gameObject.activeSelf && s.position == v[16 * i] - Vector3.one - new Vector3(.005f - i * .001f, 0, 0));
            Assert.Equal(.01f - i * .002f, s.lossyScale.x, 5);
        }
        Host.DrawGizmos();
        // Taking indices modulo 16 maps both rings onto 0 to 7, so all eight inner-ring positions
        // must appear as line endpoints.
        Assert.Equal(Enumerable.Range(0, 8), Gizmos.lines.Select(l => v.IndexOf(l.to) % 16).Distinct().OrderBy(i => i));

        g.HoleSize = 0;
        GetInfo();
        // The second run, with HoleSize 0, leaves the children at four.
        Assert.Equal(4, h.childCount);
    }
}
