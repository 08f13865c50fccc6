// Stand-in for the GILES runtime level editor (GILES.Serialization.pb_Serialization): the JSON settings the editor saves with.
using Newtonsoft.Json;

namespace GILES.Serialization
{
    public static class pb_Serialization
    {
        public static JsonSerializerSettings ConverterSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };
    }
}
