// Stand-in for the Boomlagoon JSON plug-in: parses with System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        readonly JsonElement root;
        JSONObject(JsonElement root) { this.root = root; }

        /// <summary>Null when the text is not a JSON object.</summary>
        public static JSONObject Parse(string text)
        {
            try
            {
                JsonElement e = JsonDocument.Parse(text).RootElement;
                return e.ValueKind == JsonValueKind.Object ? new JSONObject(e) : null;
            }
            catch (JsonException) { return null; }
        }

        public string GetString(string key)
        {
            return root.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }
    }
}
