using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Serializer for a list of <see cref="DataToleranceDefinitionObject"/>.
    /// </summary>
    public static class DataToleranceDefinitionObjectList
    {
        /// <summary>
        /// Serializes the specified objects.
        /// </summary>
        /// <param name="i">The objects to serialize.</param>
        /// <returns>The serialized string.</returns>
        public static string Serialize(IEnumerable<DataToleranceDefinitionObject> i)
        {
            // Json.NET writes a null sequence as the text "null" and an empty one as "[]".
            return JsonConvert.SerializeObject(i);
        }

        /// <summary>
        /// Deserializes the specified string.
        /// </summary>
        /// <param name="json">The string to deserialize.</param>
        /// <returns>The list of <see cref="DataToleranceDefinitionObject"/>s.</returns>
        public static List<DataToleranceDefinitionObject> Deserialize(string json)
        {
            // The text "null" yields a null list rather than an empty one; malformed JSON throws.
            return JsonConvert.DeserializeObject<List<DataToleranceDefinitionObject>>(json);
        }
    }
}
