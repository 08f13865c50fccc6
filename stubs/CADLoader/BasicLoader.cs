// Stand-in for the CAD loader library's core (namespaces BasicLoader, BasicLoader.Interface, CADLoader): models, parts, parser choice.
using System.Collections.Generic;
using System.IO;
using AForge.Math;
using BasicLoader;
using BasicLoader.Interface;

namespace BasicLoader.Interface
{
    public interface IParser
    {
        CADType Type { get; }
        IModel Load(Stream stream);
    }

    public interface IModel
    {
        IList<Vector3> Vertices { get; }
        IList<int> Triangles { get; }
        IList<IPart> Parts { get; }
        IList<Vector3> Facets { get; }
    }

    public interface IPart
    {
        IList<Vector3> Vertices { get; }
        IList<int> Triangles { get; }
        Vector3 Position { get; }
        Matrix3x3 Rotation { get; }
    }
}

namespace BasicLoader
{
    public enum CADType { Unknown, STP, STL, ThreeDXML }

    public static class CADTypeUtils
    {
        public static CADType FromFileExtension(string fileName)
        {
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".stp": case ".step": return CADType.STP;
                case ".stl": return CADType.STL;
                case ".3dxml": return CADType.ThreeDXML;
                default: return CADType.Unknown;
            }
        }
    }

    public class StreamLoader
    {
        public Stream Stream;
        public void Close() => Stream.Dispose();
    }

    public static class LoaderFactory
    {
        public static StreamLoader CreateStreamLoader(Stream stream) => new StreamLoader { Stream = stream };
    }

    // Facets: one normal per facet where the format stores them (STL).
    public class Model : IModel
    {
        public IList<Vector3> Vertices { get; } = new List<Vector3>();
        public IList<int> Triangles { get; } = new List<int>();
        public IList<IPart> Parts { get; } = new List<IPart>();
        public IList<Vector3> Facets { get; } = new List<Vector3>();
    }

    public class Part : IPart
    {
        public IList<Vector3> Vertices { get; } = new List<Vector3>();
        public IList<int> Triangles { get; } = new List<int>();
        public Vector3 Position { get; set; }
        public Matrix3x3 Rotation { get; set; } = Matrix3x3.Identity;
    }
}

namespace CADLoader
{
    // An unknown type gives an empty model.
    public class CADLoader
    {
        private readonly List<IParser> parsers;
        public CADLoader(List<IParser> parsers) { this.parsers = parsers; }

        public IModel Load(CADType type, StreamLoader loader) => parsers.Find(p => p.Type == type)?.Load(loader.Stream) ?? new Model();
    }
}
