// Stand-in for the GILES runtime level editor (GILES.Serialization.pb_Serialization): the JSON settings the editor saves with.
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GILES.Serialization
{
    public static class pb_Serialization
    {
        public static JsonSerializerSettings ConverterSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ContractResolver = new EngineStructResolver()
        };

        // Engine structs (Vector3, Color...) are written as their fields only, not computed properties like normalized.
        class EngineStructResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                JsonProperty p = base.CreateProperty(member, ms);
                if (member is PropertyInfo && member.DeclaringType.IsValueType && member.DeclaringType.Namespace == "UnityEngine")
                    p.Ignored = true;
                return p;
            }
        }
    }
}
