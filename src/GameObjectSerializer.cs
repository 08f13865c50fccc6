/*
 * Turns a GameObject into a byte array and back by wrapping an in-memory stream in a BinaryWriter
 * or BinaryReader and passing it to the WriteGameObject and ReadGameObject calls, so the two
 * methods only round-trip if those calls read exactly what they write.
 */
using System.IO;
using UnityEngine;
using VRSkillsCore;

public static class GameObjectSerializer
{
    public static byte[] SerializeGameObject(GameObject go, bool recursive = false)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(memoryStream))
            {
                writer.WriteGameObject(go, recursive);
                return memoryStream.ToArray();
            }
        }
    }

    /// <summary>
    /// wrapper is passed unchanged to ReadGameObject and defaults to null.
    /// </summary>
    public static GameObject DeserializeGameObject(byte[] array, Transform wrapper = null)
    {
        using (MemoryStream memoryStream = new MemoryStream(array))
        {
            using (BinaryReader reader = new BinaryReader(memoryStream))
            {
                return reader.ReadGameObject(wrapper);

            }
        }
    }
}
