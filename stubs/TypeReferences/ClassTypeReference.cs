// Stand-in for ClassTypeReference (TypeReferences): a serialisable reference to a type, kept as its assembly-qualified name.
using System;

namespace TypeReferences
{
    [Serializable]
    public class ClassTypeReference
    {
        public string typeName;

        public override string ToString()
        {
            return typeName ?? "(None)";
        }
    }
}
