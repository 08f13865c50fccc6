// Stand-in for the CAD loader library's parsers (namespaces STLLoader, STPLoader, ThreeDXMLLoader): STL and 3D XML meshes read for real, STEP empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using AForge.Math;
using BasicLoader;
using BasicLoader.Interface;

namespace STLLoader
{
    public static class ParserFactory
    {
        public static IParser Create() => new StlParser();
    }

    // Binary (80-byte header, count, 50-byte records) when the size fits, else ASCII; 3 vertices a triangle.
    public class StlParser : IParser
    {
        public CADType Type => CADType.STL;

        public IModel Load(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] b = ms.ToArray();
            var m = new Model();
            if (b.Length >= 84 && b.Length == 84 + 50L * BitConverter.ToUInt32(b, 80))
            {
                var r = new BinaryReader(new MemoryStream(b, 84, b.Length - 84));
                Func<AForge.Math.Vector3> read = () => new AForge.Math.Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                for (int i = (b.Length - 84) / 50; i > 0; i--)
                {
                    m.Facets.Add(read());
                    for (int k = 0; k < 3; k++)
                    {
                        m.Triangles.Add(m.Vertices.Count);
                        m.Vertices.Add(read());
                    }
                    r.ReadUInt16();
                }
                return m;
            }
            string[] t = Encoding.ASCII.GetString(b).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            Func<int, AForge.Math.Vector3> at = i => new AForge.Math.Vector3(F(t[i]), F(t[i + 1]), F(t[i + 2]));
            for (int i = 0; i + 3 < t.Length; i++)
            {
                if (t[i] == "normal")
                    m.Facets.Add(at(i + 1));
                else if (t[i] == "vertex")
                {
                    m.Triangles.Add(m.Vertices.Count);
                    m.Vertices.Add(at(i + 1));
                }
            }
            while (m.Triangles.Count % 3 != 0)
                m.Triangles.RemoveAt(m.Triangles.Count - 1);
            return m;
        }

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }
}

namespace STPLoader
{
    public static class ParserFactory
    {
        public static IParser Create() => new StpParser();
    }

    // STEP geometry is not read: every file gives an empty model.
    public class StpParser : IParser
    {
        public CADType Type => CADType.STP;
        public IModel Load(Stream stream) => new Model();
    }
}

namespace ThreeDXMLLoader
{
    public static class ParserFactory
    {
        public static IParser Create() => new ThreeDXmlParser();
    }

    // A zip of XML files: each .3DRep (Positions "x y z,x y z,...", Face triangles="i j k ...") is a part, placed by the
    // Instance3D RelativeMatrix chain above its InstanceRep (9 rotation by columns, 3 translation).
    public class ThreeDXmlParser : IParser
    {
        public CADType Type => CADType.ThreeDXML;

        static IEnumerable<XElement> Kids(XContainer e, string name, bool deep = false) =>
            (deep ? e.Descendants() : e.Elements()).Where(x => x.Name.LocalName == name);

        static string Child(XElement e, string name) => Kids(e, name).FirstOrDefault()?.Value.Trim().Split('#').Last();

        static float[] Numbers(string s) => s.Split(new[] { ' ', ',', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();

        public IModel Load(Stream stream)
        {
            var docs = new Dictionary<string, XDocument>(StringComparer.OrdinalIgnoreCase);
            foreach (var e in new ZipArchive(stream, ZipArchiveMode.Read, true).Entries)
                try { using (var s = e.Open()) docs[e.FullName] = XDocument.Load(s); } catch (Exception) { }
            var repFile = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var repOwner = new Dictionary<string, string>();
            var inst = new Dictionary<string, XElement>();
            foreach (var d in docs.Values)
            {
                foreach (var e in Kids(d, "ReferenceRep", true))
                    repFile[((string)e.Attribute("associatedFile") ?? "").Split(':').Last()] = (string)e.Attribute("id");
                foreach (var e in Kids(d, "InstanceRep", true))
                    repOwner[Child(e, "IsInstanceOf") ?? ""] = Child(e, "IsAggregatedBy");
                foreach (var e in Kids(d, "Instance3D", true))
                    inst[Child(e, "IsInstanceOf") ?? ""] = e;
            }
            var m = new Model();
            foreach (var f in docs.Where(x => x.Key.EndsWith(".3DRep", StringComparison.OrdinalIgnoreCase)))
            {
                var p = new Part();
                foreach (var rep in Kids(f.Value, "Rep", true))
                {
                    var pos = Kids(rep, "VertexBuffer").SelectMany(x => Kids(x, "Positions")).FirstOrDefault();
                    if (pos == null)
                        continue;
                    int o = p.Vertices.Count;
                    float[] v = Numbers(pos.Value);
                    for (int i = 0; i + 2 < v.Length; i += 3)
                        p.Vertices.Add(new AForge.Math.Vector3(v[i], v[i + 1], v[i + 2]));
                    foreach (var face in Kids(rep, "Faces").SelectMany(x => Kids(x, "Face")))
                        foreach (float i in Numbers((string)face.Attribute("triangles") ?? ""))
                            p.Triangles.Add(o + (int)i);
                }
                while (p.Triangles.Count % 3 != 0)
                    p.Triangles.RemoveAt(p.Triangles.Count - 1);
                if (p.Triangles.Count == 0)
                    continue;
                string id, r = repFile.TryGetValue(f.Key, out id) && id != null && repOwner.TryGetValue(id, out r) ? r : null;
                var seen = new HashSet<string>();
                for (XElement e; r != null && seen.Add(r) && inst.TryGetValue(r, out e); r = Child(e, "IsAggregatedBy"))
                {
                    string mt = Child(e, "RelativeMatrix");
                    if (mt == null)
                        continue;
                    float[] n = Numbers(mt);
                    var rot = new Matrix3x3();
                    for (int i = 0; i < 9; i++)
                        rot.M[i % 3 * 3 + i / 3] = n[i];
                    var t = rot * p.Position;
                    p.Position = new AForge.Math.Vector3(t.X + n[9], t.Y + n[10], t.Z + n[11]);
                    p.Rotation = rot * p.Rotation;
                }
                m.Parts.Add(p);
            }
            return m;
        }
    }
}
