// Stand-in for ClassTypeReference (TypeReferences): a serialisable reference to a type, kept as its assembly-qualified name.
using System;
using Newtonsoft.Json;

namespace TypeReferences
{
    [Serializable]
    public class ClassTypeReference
    {
        public string typeName;

        public ClassTypeReference()
        {
        }

        public ClassTypeReference(Type type)
        {
            Type = type;
        }

        [JsonIgnore]
        public Type Type
        {
            get { return string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName); }
            set { typeName = value == null ? null : value.AssemblyQualifiedName; }
        }

        public static implicit operator Type(ClassTypeReference r)
        {
            return r.Type;
        }

        public static implicit operator ClassTypeReference(Type t)
        {
            return new ClassTypeReference(t);
        }

        public override string ToString()
        {
            return typeName ?? "(None)";
        }
    }
}
