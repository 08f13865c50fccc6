// Stand-in for the V-HACD convex decomposition component (VHACD): no decomposition, the mesh itself is the one "hull".
using System.Collections.Generic;
using UnityEngine;

public class VHACD : MonoBehaviour
{
    public class Parameters
    {
        public bool fast;

        public void InitFast()
        {
            fast = true;
        }
    }

    public Parameters m_parameters = new Parameters();
    public List<Mesh> convexMeshes;

    // Thread entry as the importer runs it: fills convexMeshes from this object's mesh.
    public void GenerateConvexMeshes()
    {
        convexMeshes = new List<Mesh> { GetComponent<MeshFilter>().sharedMesh };
    }
}
