/*
 * Finds groups of mesh points that the code treats as holes in the Hole object's mesh. It walks
 * the triangles and keeps each triangle's shortest edge when that edge is small relative to the
 * model. Edges of near-equal length that share end points are chained into groups. Groups that
 * share points are then merged. Each merged group with enough points gets its farthest point pair
 * as a diameter, an inactive sphere at that pair's midpoint and an entry in finalHoles, which
 * OnDrawGizmos draws as lines. GetInfo does the whole pass, and the entries of collectHoles,
 * filteredHoles and finalHoles under one key are the same list object, so growing one grows the
 * others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using System.Linq;

public class GetMeshInfo : MonoBehaviour
{   
    public GameObject Hole;
    /// <summary>
    /// Maps each edge length of the triangle being examined to its two end points. It is cleared
    /// after every triangle, and when two edges tie in length only the first one added is kept.
    /// </summary>
    SortedDictionary<float, List<Vector3>> dist = new SortedDictionary<float, List<Vector3>>();
    /// <summary>
    /// Merged groups that passed the final size test; OnDrawGizmos reads this map.
    /// </summary>
    SortedDictionary<string, List<Vector3>> finalHoles = new SortedDictionary<string, List<Vector3>>();
    /// <summary>
    /// Groups of edge end points keyed "Hole0", "Hole1" and so on. Each accepted edge adds both its
    /// points, so a count is twice the number of edges. Keys sort as strings, so "Hole10" comes
    /// before "Hole2".
    /// </summary>
    SortedDictionary<string, List<Vector3>> collectHoles = new SortedDictionary<string, List<Vector3>>();
    /// <summary>
    /// Scratch map from a point-pair distance to the first pair found at that distance, filled and
    /// cleared once per hole.
    /// </summary>
    SortedDictionary<float, List<Vector3>> maxDistances = new SortedDictionary<float,List<Vector3>>();
    /// <summary>
    /// Maps each final hole's diameter to the midpoints of all holes with exactly that diameter.
    /// </summary>
    SortedDictionary<float, List<Vector3>> holeDiameter = new SortedDictionary<float, List<Vector3>>();
    /// <summary>
    /// Groups merged from collectHoles; each entry is the same list object as the collectHoles
    /// entry with that key.
    /// </summary>
    SortedDictionary<string, List<Vector3>> filteredHoles = new SortedDictionary<string, List<Vector3>>();
    SortedDictionary<float, List<Vector3>> HolesWithMidPoint = new SortedDictionary<float, List<Vector3>>();
    /// <summary>
    /// Distinct points of every hole that passes the final size test, counted in the closing log.
    /// </summary>
    List<Vector3> HoleCoord = new List<Vector3>();
    /// <summary>
    /// Keys of collectHoles groups whose points have already been merged into a filteredHoles
    /// entry, so no group is merged twice.
    /// </summary>
    List<string> HoleList = new List<string>();
    List<Vector3> HoleCoordTeszt = new List<Vector3>();

    /// <summary>
    /// Compared against a group's point count, not its edge count: with 10, a group needs 11 points
    /// to be kept.
    /// </summary>
    public int HoleSize;
    /// <summary>
    /// Edge length limit, given as a percent of the model's largest bounds extent.
    /// </summary>
    public float PercentOfModel;

    Vector3 a;
    Vector3 b;
    Vector3 x;
    Vector3 y;
    Vector3 TesztX;
    Vector3 TesztY;
    Vector3 TesztZ;
    public Vector3 TesztA;
    public Vector3 TesztB;
    public Vector3 TesztC;
    public float distanceAB;
    public float distanceBC;
    public float distanceCA;
    Vector3 PrevTesztX;
    Vector3 PrevTesztY;
    Vector3 z;
    Vector3 c;

    Bounds size;
    float biggestSizeOfTheModel;


    /// <summary>
    /// Index of the triangle that DrawTheTriangles reads; it must be below mesh.triangles.Length /
    /// 3.
    /// </summary>
    public int t;
    /// <summary>
    /// Copies the three corners of triangle t and its edge lengths into inspector fields, all
    /// multiplied by 1000, so an edge of 0.0025 shows as 2.5. Triangle 2 uses entries 6, 7 and 8 of
    /// the index array.
    /// </summary>
    [Button]
    public void DrawTheTriangles()
    {
        int[] triangles = Hole.GetComponent<MeshFilter>().mesh.triangles;
        Vector3[] vertices = Hole.GetComponent<MeshFilter>().mesh.vertices;
        int value = t * 3;

        a = vertices[triangles[value]];
        b = vertices[triangles[value + 1]];
        c = vertices[triangles[value + 2]];

        distanceAB = Vector3.Distance(a, b) * 1000;
        distanceBC = Vector3.Distance(b, c) * 1000;
        distanceCA = Vector3.Distance(c, a) * 1000;

        TesztA = a * 1000;
        TesztB = b * 1000;     
        TesztC = c * 1000;
    
    }

    /// <summary>
    /// Runs the full detection pass. Groups and results from an earlier press are cleared first,
    /// while spheres created by earlier presses stay as children of Hole.
    /// </summary>
    [Button]
    private void GetInfo()
    { 
        // The renderer's world-space bounds give the model's extent along each axis.
        size = Hole.GetComponent<MeshRenderer>().bounds;

        int vertexCount = Hole.GetComponent<MeshFilter>().mesh.vertexCount;
        Vector3[] vertices = Hole.GetComponent<MeshFilter>().mesh.vertices;
        int[] triangles = Hole.GetComponent<MeshFilter>().mesh.triangles;

        bool NewHole = false;

        int index = 0;
        Mesh mesh = new Mesh ();

        // A new press starts from empty groups, since index numbers the keys from 0 again.
        collectHoles.Clear();
        filteredHoles.Clear();
        finalHoles.Clear();
        HoleList.Clear();
        HoleCoord.Clear();
        holeDiameter.Clear();

        float[] MeshMaxSize = {size.size.x, size.size.y, size.size.z};
        biggestSizeOfTheModel = MeshMaxSize.Max();

        // Steps through the index array three at a time, so each pass reads exactly one triangle.
        for (int i = 0; i < triangles.Length - 2; i += 3)
        {
            a = vertices[triangles[i]];
            b = vertices[triangles[i + 1]];
            c = vertices[triangles[i + 2]];

            float distanceAB = Vector3.Distance(a, b);
            float distanceBC = Vector3.Distance(b, c);
            float distanceCA = Vector3.Distance(c, a);

            // dist is empty at this point, so the first edge always goes in; a later edge of the
            // same length is skipped, which keeps a-b on ties.
            dist.Add(distanceAB, new List<Vector3>() { a, b});
            if (!dist.ContainsKey(distanceBC))
            {
                dist.Add(distanceBC, new List<Vector3>() { b, c });
            }
            if (!dist.ContainsKey(distanceCA))
            {
                dist.Add(distanceCA, new List<Vector3>() { c, a});
            }

            // The smallest key is the triangle's shortest edge; with edges 0.3, 0.3 and 0.5 it is
            // 0.3, and x, y are a and b.
            float minDistance = dist.Keys.Min();
            x = dist[minDistance][0];
            y = dist[minDistance][1];

            TesztX = x * 1000;
            TesztY = y * 1000;

            Debug.Log(PrevTesztX);
            Debug.Log(PrevTesztY);

            // PercentOfModel is given in percent: 5 becomes 0.05, so with a largest bounds size
            // of 2 only edges shorter than 0.1 are kept.
            float percent = PercentOfModel / 100f;

            // biggestSizeOfTheModel is the model's largest extent, so the threshold does not
            // depend on where the model sits.
            if (minDistance < biggestSizeOfTheModel*percent)
            {
                // Finds groups already holding x or y; a default pair with a null Value means
                // there is none.
                var firstXHolePair = collectHoles.FirstOrDefault(s => s.Value.Contains(x));
                var firstYHolePair = collectHoles.FirstOrDefault(s => s.Value.Contains(y));
                var holesXPairs = collectHoles.Where(s => s.Value.Contains(x));
                var holesYPairs = collectHoles.Where(s => s.Value.Contains(y));
                int ifXcontains = collectHoles.Count(s => s.Value.Contains(x));
                int ifYcontains = collectHoles.Count(s => s.Value.Contains(y));


                if (firstXHolePair.Value != null)
                {
                    foreach (var holesPair in holesXPairs)
                    {
                        // Appends only while neither end point appears in two or more groups.
                        if (ifXcontains < 2 && ifYcontains < 2)
                        {
                            if (x.x <= y.x * 1.001f || x.x >= y.x * 0.999f || x.y <= y.y * 1.001f || x.y >= y.y * 0.999f || x.z <= y.z * 1.001f || x.z >= y.z * 0.999f)
                            {
                                float MaxDistanceOfEachhole = Vector3.Distance(holesPair.Value[0], holesPair.Value[1]);
                                // The edge joins a group only if its length is within 2% of the
                                // group's first edge, for example 0.0098 to 0.0102 against 0.01,
                                // so a group collects segments of equal length.
                                if (minDistance >= MaxDistanceOfEachhole * 0.98f && minDistance <= MaxDistanceOfEachhole * 1.02f)
                                {
                                    collectHoles[holesPair.Key].Add(x);
                                    collectHoles[holesPair.Key].Add(y);
                                }
                            }
                        }
                    }
                }

                // If both end points lie in the same group, the X pass and the Y pass can each
                // append the edge, so its points appear twice.
                if (firstYHolePair.Value != null)
                {
                    foreach (var holesPair in holesYPairs)
                    {
                        if (ifXcontains < 2 && ifYcontains < 2)
                        {
                            if (x.x <= y.x * 1.001f || x.x >= y.x * 0.999f || x.y <= y.y * 1.001f || x.y >= y.y * 0.999f || x.z <= y.z * 1.001f || x.z >= y.z * 0.999f)
                            {
                                float MaxDistanceOfEachhole = Vector3.Distance(holesPair.Value[0], holesPair.Value[1]);
                                if (minDistance >= MaxDistanceOfEachhole * 0.98f && minDistance <= MaxDistanceOfEachhole * 1.02f)
                                {
                                    collectHoles[holesPair.Key].Add(x);
                                    collectHoles[holesPair.Key].Add(y);
                                }
                            }
                        }
                    }
                }

                // A new group starts only when neither end point is in any group; an edge that
                // touches a group but fails the length test is dropped.
                if (firstXHolePair.Value == null && firstYHolePair.Value == null)
                {
                    collectHoles.Add("Hole" + index, new List<Vector3>() { x, y });
                    index++;
                }
    
            }

            

            // Emptied so the next triangle's shortest edge is picked from its own three edges
            // only.
            dist.Clear();
        }

        // Merge stage: each group larger than HoleSize takes in every other group that shares a
        // point with it.
        foreach (var Hole in collectHoles)
        {
            var HoleID = Hole.Key;
            var HoleValue = Hole.Value;
            NewHole = false;

            if (HoleValue.Count > HoleSize)
            {

                // HoleValue.Count is re-read on each pass, and the filteredHoles entry is this
                // same list, so points appended below are walked too.
                for (int j = 0; j < HoleValue.Count; j++)
                {
                    var firstHoleaPair = collectHoles.FirstOrDefault(s => s.Value.Contains(HoleValue[j]));
                    var holesaPairs = collectHoles.Where(s => s.Value.Contains(HoleValue[j]));

                    // If the point is already in a merged group, the groups holding it are
                    // appended to that merged group instead of this one.
                    var filteredHolesFirst = filteredHoles.FirstOrDefault(s => s.Value.Contains(HoleValue[j]));

                    if (firstHoleaPair.Value != null)
                    {
                        foreach (var holePair in holesaPairs)
                        {
                            // Each group holding the point is merged at most once, tracked by its
                            // key in HoleList. This includes the current group, whose points are
                            // then appended to its own list.
                            if (!HoleList.Contains(holePair.Key))
                            {
                                if (filteredHolesFirst.Value == null)
                                {
                                    TesztX = HoleValue[j] * 1000;

                                    Debug.Log(HoleCoordTeszt);
                                    Debug.Log(TesztX);

                                    // The first merge for this group registers its own list under
                                    // its own key.
                                    if (!NewHole)
                                    {
                                        filteredHoles.Add(HoleID, HoleValue);
                                        NewHole = true;
                                    }

                                    filteredHoles[HoleID].AddRange(holePair.Value);

                                    HoleList.Add(holePair.Key);
                                }

                                if(filteredHolesFirst.Value != null)
                                {
                                    filteredHoles[filteredHolesFirst.Key].AddRange(holePair.Value);

                                    HoleList.Add(holePair.Key);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Final stage: each merged group that is large enough gets a diameter, a midpoint and a
        // marker sphere.
        foreach (var Hole in filteredHoles)
        {
            var HoleID = Hole.Key;
            var HoleValue = Hole.Value;

            // A hole needs at least six points (three edges) for its orientation below.
            if (HoleValue.Count > Math.Max(HoleSize, 5))
            {

                // Compares every point with every other, so the work grows with the square of the
                // point count; for each distance, the first pair found is kept.
                for (int j = 0; j < HoleValue.Count; j++)
                {
                    for (int i = 0; i < HoleValue.Count; i++)
                    {
                        if (!HoleCoord.Contains(HoleValue[i]))
                        {
                            HoleCoord.Add(HoleValue[i]);
                        }

                        float pairDistance = Vector3.Distance(HoleValue[j], HoleValue[i]);
                        if (!maxDistances.ContainsKey(pairDistance))
                        {
                            bool safeMap = false;
                            try
                            {
                                if (maxDistances[pairDistance] != null)
                                {
                                    safeMap = true;
                                }
                            }
                            catch (Exception)
                            { }

                            if (!safeMap)
                            {
                                maxDistances.Add(pairDistance, new List<Vector3>() { HoleValue[j], HoleValue[i] });
                            }

                        }
                    }
                }

                // The largest key is the farthest pair, taken as the diameter; for points on a
                // circle of radius 0.5 it is about 1, and the midpoint lies near the centre.
                float maxdist = maxDistances.Keys.Max();
                Vector3 maxH = maxDistances[maxdist][0];
                Vector3 minH = maxDistances[maxdist][1];

                // Cleared so the next hole's farthest pair is not mixed with this one's.
                maxDistances.Clear();

                Vector3 midPoint = new Vector3((maxH.x + minH.x) / 2, (maxH.y + minH.y) / 2, (maxH.z + minH.z) / 2);
                var midPointInfo = maxDistances.FirstOrDefault(s => s.Value.Contains(midPoint));
    
                // The marker sphere is placed at the midpoint, converted from the mesh's local
                // space to world space, parented to Hole, sized to the diameter and left inactive.
                GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                sphere.AddComponent<RectTransform>();
    
                sphere.transform.position = this.Hole.transform.TransformPoint(midPoint);
                sphere.transform.parent = this.Hole.transform;
                newScale(sphere, maxdist);
                sphere.SetActive(false);
    
                // The hole holds at least six points, so HoleValue[5] exists.
                sphere.transform.up = Vector3.Cross(midPoint - HoleValue[0], midPoint - HoleValue[5]);
                Plane plane = new Plane(HoleValue[0], HoleValue[1], HoleValue[2]);

                // Holes with the same diameter share one key, with their midpoints collected in
                // one list.
                if (!holeDiameter.ContainsKey(maxdist))
                {
                    bool safe = false;
                    try
                    {
                        if (holeDiameter[maxdist] != null)
                        {
                            safe = true;
                        }
                    }
                    catch (Exception)
                    { }

                    if (!safe)
                    {
                        holeDiameter.Add(maxdist, new List<Vector3>() { midPoint });
                    }

                    if (safe)
                    {
                        holeDiameter[maxdist].Add(midPoint);
                    }

                    Debug.Log(maxdist + ":" + midPoint);
                }
                else
                    holeDiameter[maxdist].Add(midPoint);

                Debug.Log(maxdist + ":" + midPoint);

                // Registered under the same key as in filteredHoles, so each key appears at most
                // once.
                finalHoles.Add(HoleID, HoleValue);
               
            }
        }

        Debug.Log(finalHoles.Count);
        Debug.Log(HoleCoord.Count);
    }

    /// <summary>
    /// Scales the object so its world bounds equal newSize on each axis: with bounds 2, local scale
    /// 1 and newSize 0.5, the scale becomes 0.25. Each bounds extent must be non-zero.
    /// </summary>
    public void newScale(GameObject theGameObject, float newSize)
    {
        float x = theGameObject.GetComponent<Renderer>().bounds.size.x;
        float y = theGameObject.GetComponent<Renderer>().bounds.size.y;
        float z = theGameObject.GetComponent<Renderer>().bounds.size.z;

        Vector3 originalSize = theGameObject.transform.localScale;

        originalSize.x = (newSize * originalSize.x) / x;
        originalSize.y = (newSize * originalSize.y) / y;
        originalSize.z = (newSize * originalSize.z) / z;

        theGameObject.transform.localScale = originalSize;
    }
    /// <summary>
    /// Draws each final hole as white lines joining its points in the order they were stored.
    /// </summary>
    public void OnDrawGizmos()
    {
        var col = 0.5f;
        var col2 = 0.5f;
        var col3 = 0.5f;
        foreach (var Hole in finalHoles)
        {
            var HoleID = Hole.Key;
            var HoleValue = Hole.Value;

            for (int i = 0; i < HoleValue.Count-1; i++)
            {
                Gizmos.color = new Color(1, 1, 1);
                Gizmos.DrawLine(HoleValue[i],HoleValue[i+1]);
            }

            col += 0.05f;
            col2 += 0.02f;
            col3 += 0.07f;
        }
    }
}
