// Stand-in for JsonFx (Pathfinding's copy): JsonWriter, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonWriter
    {
        // Public fields and properties, on one line.
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
