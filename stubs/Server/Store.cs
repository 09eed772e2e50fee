// Backend stand-in: the in-memory store seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace RenraRix.Server
{
    /// <summary>
    /// The in-memory store, named collections of JSON records loaded from the seed file; handlers
    /// change the records they find, so later reads see the writes.
    /// </summary>
    public class Store
    {
        readonly Dictionary<string, List<JsonObject>> collections = new Dictionary<string, List<JsonObject>>(StringComparer.Ordinal);
        int lastId = 1000;

        /// <summary>
        /// Days the seed's dates were moved on when loaded (see Load).
        /// </summary>
        public int DateShiftDays { get; private set; }

        /// <summary>
        /// Reads a seed file of the form { "SeedUntil": "yyyy-MM-ddTHH:mm:ss", "Collection": [ { record }, ... ], ... }.
        /// The records' dates (and the date stamps ending their ids, "-yyyyMMddHHmm") hold until SeedUntil,
        /// the seed's first upcoming session; once it has passed they move on by as many whole weeks as
        /// bring it ahead again, so it stays the next on its weekday and its dates a week older stay past.
        /// </summary>
        public static Store Load(string path)
        {
            var store = new Store();
            var seed = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            if (seed["SeedUntil"] is JsonValue seedUntil)
            {
                double days = (DateTime.Now - DateTime.ParseExact(seedUntil.GetValue<string>(), "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)).TotalDays;
                store.DateShiftDays = days > 0 ? (int)Math.Ceiling(days / 7) * 7 : 0;
            }
            foreach (var collection in seed.Where(c => c.Value is JsonArray))
            {
                store.All(collection.Key).AddRange(collection.Value.AsArray().Select(r => store.DateShiftDays == 0 ? r.DeepClone().AsObject() : (JsonObject)store.Shift(r.DeepClone())));
            }
            return store;
        }

        static readonly Regex SeedDateText = new Regex(@"^(\d{4}-\d{2}-\d{2})(.*)$|^(\d{2}/\d{2}/\d{4})$|^(.*-)(\d{12})$", RegexOptions.Singleline);

        JsonNode Shift(JsonNode node)
        {
            if (node is JsonObject obj)
            {
                foreach (var key in obj.Select(p => p.Key).ToList())
                {
                    var shifted = Shift(obj[key]);
                    if (!ReferenceEquals(shifted, obj[key]))
                    {
                        obj[key] = shifted;
                    }
                }
            }
            else if (node is JsonArray array)
            {
                for (int i = 0; i < array.Count; i++)
                {
                    var shifted = Shift(array[i]);
                    if (!ReferenceEquals(shifted, array[i]))
                    {
                        array[i] = shifted;
                    }
                }
            }
            else if (node is JsonValue value && value.TryGetValue(out string text))
            {
                var m = SeedDateText.Match(text);
                if (m.Success)
                {
                    string Moved(string s, string format) => DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.AddDays(DateShiftDays).ToString(format, CultureInfo.InvariantCulture) : s;
                    return JsonValue.Create(m.Groups[1].Success ? Moved(m.Groups[1].Value, "yyyy-MM-dd") + m.Groups[2].Value
                        : m.Groups[3].Success ? Moved(m.Groups[3].Value, "dd/MM/yyyy")
                        : m.Groups[4].Value + Moved(m.Groups[5].Value, "yyyyMMddHHmm"));
                }
            }
            return node;
        }

        /// <summary>
        /// The live records of a collection (an empty collection is created on first use).
        /// </summary>
        public List<JsonObject> All(string name)
        {
            if (!collections.TryGetValue(name, out var records))
            {
                records = new List<JsonObject>();
                collections[name] = records;
            }
            return records;
        }

        public IEnumerable<JsonObject> Where(string name, Func<JsonObject, bool> match)
        {
            return All(name).Where(match);
        }

        /// <summary>
        /// The record whose key field equals the value (ids compare without regard to case), or null.
        /// </summary>
        public JsonObject Find(string name, string key, string value)
        {
            return value == null ? null : All(name).FirstOrDefault(r => Same(r.Str(key), value));
        }

        public JsonObject Insert(string name, JsonObject record)
        {
            All(name).Add(record);
            return record;
        }

        /// <summary>
        /// A new record id, e.g. NewId("payments") gives "payments-1001".
        /// </summary>
        public string NewId(string prefix)
        {
            lastId++;
            return prefix + "-" + lastId;
        }

        public static bool Same(string a, string b)
        {
            return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
