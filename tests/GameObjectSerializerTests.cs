/*
 * Round-trips a rotated, scaled cube that has an inactive child through GameObjectSerializer. It
 * checks the copy's name, active state, parent, local transform and mesh vertices and triangles.
 * With the recursive flag the child comes back with its own name, state and position; without the
 * flag no children are restored.
 */
using UnityEngine;
using Xunit;
using S = GameObjectSerializer;

public class GameObjectSerializerTests : Scene
{
    [Fact]
    public void DeserializeGivesBackNameStateTransformMeshAndWithRecursiveTheChildren()
    {
        var box = GameObject.CreatePrimitive(PrimitiveType.Cube);
        var b = box.transform;
        b.localPosition = new Vector3(1, 2, 3);
        b.localRotation = Quaternion.Euler(0, 90, 0);
        b.localScale = new Vector3(2, 1, 1);
        var lid = new GameObject("lid");
        lid.transform.SetParent(b);
        lid.transform.localPosition = Vector3.up;
        // The child is saved inactive and must come back inactive, while the cube itself stays
        // active.
        lid.SetActive(false);
        var wrapper = new GameObject("wrapper").transform;

        // Passing wrapper makes it the parent of the rebuilt object, which the next assertion
        // checks.
        var t = S.DeserializeGameObject(S.SerializeGameObject(box, true), wrapper).transform;

        Assert.Equal((box.name, true, wrapper), (t.name, t.gameObject.activeSelf, t.parent));
        Assert.Equal((b.localPosition, b.localRotation, b.localScale), (t.localPosition, t.localRotation, t.localScale));
        Mesh m = box.GetComponent<MeshFilter>().sharedMesh, c = t.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(m.vertices, c.vertices);
        Assert.Equal(m.triangles, c.triangles);
        var child = t.GetChild(0);
        Assert.Equal((1, "lid", false, Vector3.up), (t.childCount, child.name, child.gameObject.activeSelf, child.localPosition));
        Assert.Equal(0, S.DeserializeGameObject(S.SerializeGameObject(box)).transform.childCount);
    }
}
