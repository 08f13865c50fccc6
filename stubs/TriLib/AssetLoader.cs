// Stand-in for TriLib (TriLibCore): loads Wavefront OBJ models (plain or the first .obj in a zip) into a mesh object; anything unreadable goes to onError.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;

namespace TriLibCore
{
    /// <summary>
    /// Reads only the vertex positions and faces of OBJ text, whereas TriLib reads many model
    /// formats with their normals, texture coordinates and materials; the options, fileExtension
    /// and customContextData are ignored here, and each model gets a new Standard-shader material.
    /// Bad numbers, out-of-range face indices and a zip with no .obj entry all reach onError and
    /// leave RootGameObject null.
    /// </summary>
    public class AssetLoaderOptions { }

    public class AssetLoaderContext
    {
        public GameObject RootGameObject;
    }

    public interface IContextualizedError
    {
        Exception GetInnerException();
    }

    public class ContextualizedError : IContextualizedError
    {
        private readonly Exception inner;
        public ContextualizedError(Exception inner) { this.inner = inner; }
        public Exception GetInnerException() => inner;
    }

    public static class AssetLoader
    {
        public static AssetLoaderOptions CreateDefaultLoaderOptions(bool generateAssets = false) => new AssetLoaderOptions();

        public static AssetLoaderContext LoadModelFromStreamNoThread(Stream stream, string filename, string fileExtension,
            Action<IContextualizedError> onError, GameObject wrapperGameObject, AssetLoaderOptions assetLoaderOptions, object customContextData) =>
            Run(onError, () => LoadObj(stream, filename, wrapperGameObject));

        internal static AssetLoaderContext Run(Action<IContextualizedError> onError, Func<GameObject> load)
        {
            var context = new AssetLoaderContext();
            try
            {
                context.RootGameObject = load();
            }
            catch (Exception e)
            {
                onError?.Invoke(new ContextualizedError(e));
            }
            return context;
        }

        // "v x y z" and "f a b c [d ...]" lines (indices "a/b/c", 1-based or negative), polygons split into triangles, give a root
        // named after the file (under the wrapper) with one child "Mesh" holding the MeshFilter and MeshRenderer.
        internal static GameObject LoadObj(Stream stream, string filename, GameObject wrapper)
        {
            var v = new List<Vector3>();
            var t = new List<int>();
            Func<string, float> F = s => float.Parse(s, CultureInfo.InvariantCulture);
            foreach (string line in new StreamReader(stream).ReadToEnd().Split('\n'))
            {
                string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length > 3 && p[0] == "v")
                    v.Add(new Vector3(F(p[1]), F(p[2]), F(p[3])));
                else if (p.Length > 3 && p[0] == "f")
                {
                    // Only the position index before any slash is kept; 1 maps to 0, and with four
                    // vertices read so far, -1 maps to 3.
                    int[] f = p.Skip(1).Select(s => int.Parse(s.Split('/')[0], CultureInfo.InvariantCulture)).Select(i => i < 0 ? v.Count + i : i - 1).ToArray();
                    if (f.Any(i => i < 0 || i >= v.Count))
                        throw new InvalidDataException("Face index out of range: " + line.Trim());
                    for (int i = 2; i < f.Length; i++)
                        t.AddRange(new[] { f[0], f[i - 1], f[i] });
                }
            }
            if (t.Count == 0)
                throw new InvalidDataException("No OBJ vertices and faces in " + filename);
            var mesh = new Mesh();
            mesh.vertices = v.ToArray();
            mesh.triangles = t.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            var root = new GameObject(Path.GetFileNameWithoutExtension(filename));
            if (wrapper)
                root.transform.SetParent(wrapper.transform, false);
            var child = new GameObject("Mesh");
            child.transform.SetParent(root.transform, false);
            child.AddComponent<MeshFilter>().mesh = mesh;
            child.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            return root;
        }
    }

    public static class AssetLoaderZip
    {
        public static AssetLoaderContext LoadModelFromZipStreamNoThread(Stream stream, Action<IContextualizedError> onError, GameObject wrapperGameObject,
            AssetLoaderOptions assetLoaderOptions, object customContextData, string fileExtension) =>
            AssetLoader.Run(onError, () =>
            {
                var e = new ZipArchive(stream).Entries.FirstOrDefault(x => x.FullName.EndsWith(".obj", StringComparison.OrdinalIgnoreCase));
                if (e == null)
                    throw new InvalidDataException("No .obj model in the zip");
                return AssetLoader.LoadObj(e.Open(), e.Name, wrapperGameObject);
            });
    }
}
