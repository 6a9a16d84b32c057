// Stand-in for JsonFx (Pathfinding's copy): JsonReader, handing on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
    public class JsonReader
    {
        // Fills the public fields and properties of a new T. Throws on text that is not JSON,
        // including an empty body.
        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new JsonReaderException("Empty JSON input.");
            }
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
