/*
 * Writes a GameObject depth first and reads it back in the same order. The order is name, active
 * flag, local position, rotation as x y z w, local scale, a mesh flag with its vertex and index
 * arrays, then the child count and the children. Only vertices and triangle indices are stored.
 * Reading recalculates normals and adds a plain MeshRenderer with no materials. The reader must
 * consume fields exactly as the writer produced them, so both methods change together.
 */
using System.IO;
using UnityEngine;

namespace VRSkillsCore
{
    // Binary writer/reader of a GameObject: name, active state, transform, mesh and optionally the children.
    public static class GameObjectBinaryExtensions
    {
        public static void WriteGameObject(this BinaryWriter writer, GameObject go, bool recursive)
        {
            var t = go.transform;
            writer.Write(go.name);
            writer.Write(go.activeSelf);
            Write(writer, t.localPosition);
            var q = t.localRotation;
            writer.Write(q.x); writer.Write(q.y); writer.Write(q.z); writer.Write(q.w);
            Write(writer, t.localScale);
            var mf = go.GetComponent<MeshFilter>();
            var mesh = mf ? mf.sharedMesh : null;
            // The flag tells the reader whether a mesh block follows. For a Unity cube that block
            // is 4 + 24×12 + 4 + 36×4 = 440 bytes.
            writer.Write(mesh != null);
            if (mesh != null)
            {
                var vertices = mesh.vertices;
                writer.Write(vertices.Length);
                foreach (var v in vertices)
                    Write(writer, v);
                var triangles = mesh.triangles;
                writer.Write(triangles.Length);
                foreach (var i in triangles)
                    writer.Write(i);
            }
            // A non-recursive write still writes a count, 0, so the reader's layout stays the
            // same.
            writer.Write(recursive ? t.childCount : 0);
            if (recursive)
                for (int i = 0; i < t.childCount; i++)
                    writer.WriteGameObject(t.GetChild(i).gameObject, true);
        }

        public static GameObject ReadGameObject(this BinaryReader reader, Transform wrapper)
        {
            var go = new GameObject(reader.ReadString());
            bool active = reader.ReadBoolean();
            var t = go.transform;
            // Parenting with worldPositionStays false makes the values that follow local to the
            // wrapper. With no wrapper, the object stays at the root.
            if (wrapper)
                t.SetParent(wrapper, false);
            t.localPosition = ReadVector3(reader);
            // C# evaluates arguments left to right, so this reads x, y, z, w as written.
            t.localRotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            t.localScale = ReadVector3(reader);
            if (reader.ReadBoolean())
            {
                var mesh = new Mesh();
                var vertices = new Vector3[reader.ReadInt32()];
                for (int i = 0; i < vertices.Length; i++)
                    vertices[i] = ReadVector3(reader);
                var triangles = new int[reader.ReadInt32()];
                for (int i = 0; i < triangles.Length; i++)
                    triangles[i] = reader.ReadInt32();
                mesh.vertices = vertices;
                mesh.triangles = triangles;
                // Normals are not stored, so they are rebuilt from the triangles.
                mesh.RecalculateNormals();
                go.AddComponent<MeshFilter>().sharedMesh = mesh;
                go.AddComponent<MeshRenderer>();
            }
            int children = reader.ReadInt32();
            // Each child reads its own subtree and parents itself to this transform.
            for (int i = 0; i < children; i++)
                reader.ReadGameObject(t);
            // The active state is applied only after the whole subtree is built.
            go.SetActive(active);
            return go;
        }

        static void Write(BinaryWriter writer, Vector3 v)
        {
            writer.Write(v.x); writer.Write(v.y); writer.Write(v.z);
        }

        static Vector3 ReadVector3(BinaryReader reader)
        {
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
    }
}
