// Stand-in for the Unity engine (UnityEngine colliders): plain axis-aligned bounds, no simulation.
namespace UnityEngine;
/// <summary>
/// Colliders here only report world-space boxes. There is no physics simulation, raycasting or
/// contact handling as in Unity.
/// </summary>
public class Collider : Component
{
    bool off;
    public bool enabled { get => !off; set => off = !value; }
    public bool isTrigger;
    public virtual Bounds bounds => Fallback();
    internal Bounds Fallback()
    {
        var r = GetComponent<Renderer>();
        return r != null ? r.bounds : new Bounds(transform.position, Vector3.zero);
    }
    internal Mesh Mesh() => GetComponent<MeshFilter>()?.sharedMesh;
    internal Bounds World(Vector3 c, Vector3 s)
    {
        var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
        for (int i = 0; i < 8; i++)
            b.Encapsulate(transform.TransformPoint(c + Vector3.Scale(s * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
        return b;
    }
}

public class BoxCollider : Collider
{
    Vector3? c, s;
    public Vector3 center { get => c ?? (Mesh()?.bounds.center ?? Vector3.zero); set => c = value; }
    public Vector3 size { get => s ?? (Mesh()?.bounds.size ?? Vector3.one); set => s = value; }
    public override Bounds bounds => World(center, size);
}

public class SphereCollider : Collider
{
    float? r;
    public Vector3 center;
    public float radius { get => r ?? 0.5f; set => r = value; }
    public override Bounds bounds
    {
        get
        {
            Vector3 l = transform.lossyScale;
            float m = Mathf.Max(Mathf.Abs(l.x), Mathf.Max(Mathf.Abs(l.y), Mathf.Abs(l.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * m));
        }
    }
}

public class MeshCollider : Collider
{
    Mesh m;
    public bool convex;
    public Mesh sharedMesh { get => m ?? Mesh(); set => m = value; }
    public override Bounds bounds
    {
        get
        {
            var k = sharedMesh;
            return k != null ? World(k.bounds.center, k.bounds.size) : Fallback();
        }
    }
}
