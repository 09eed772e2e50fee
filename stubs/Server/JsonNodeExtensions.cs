// Backend stand-in: reading fields of the client's JSON (Newtonsoft writes them as declared).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace RenraRix.Server
{
    public static class JsonNodeExtensions
    {
        public static string Str(this JsonNode node, string key)
        {
            var value = node?[key];
            if (value == null)
            {
                return null;
            }
            return value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
        }

        public static double Num(this JsonNode node, string key)
        {
            var value = node?[key];
            if (value == null)
            {
                return 0;
            }
            return value.GetValueKind() == JsonValueKind.String
                ? double.Parse(value.GetValue<string>(), CultureInfo.InvariantCulture)
                : double.Parse(value.ToJsonString(), CultureInfo.InvariantCulture);
        }

        public static int Int(this JsonNode node, string key)
        {
            return (int)node.Num(key);
        }

        public static bool Bool(this JsonNode node, string key)
        {
            var value = node?[key];
            return value != null && value.GetValueKind() == JsonValueKind.True;
        }

        public static IEnumerable<string> Strings(this JsonNode node, string key)
        {
            var array = node?[key] as JsonArray;
            return array == null ? Enumerable.Empty<string>() : array.Select(v => v?.GetValue<string>());
        }
    }
}
