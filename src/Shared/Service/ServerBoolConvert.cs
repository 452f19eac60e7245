/*
 * Reads the server's 0 or 1 flags into bool properties and writes them back as the numbers 0 and
 * 1.
 */
using System;
using Newtonsoft.Json;

namespace Math.Shared.Service
{
    /// <summary>
    /// The server writes flags as 0 and 1, as numbers or as text.
    /// </summary>
    public class ServerBoolConvert : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(bool);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var text = reader.Value?.ToString();
            // Only the text "1" or "true" in any case gives true, so a JSON true, which prints as
            // "True", also counts; null, "0", 2 or any other text gives false.
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((bool)value ? 1 : 0);
        }
    }
}
