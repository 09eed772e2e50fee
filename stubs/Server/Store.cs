// Backend stand-in: the in-memory store seeded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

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
        /// Reads a seed file of the form { "Collection": [ { record }, ... ], ... }.
        /// </summary>
        public static Store Load(string path)
        {
            var store = new Store();
            var seed = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            foreach (var collection in seed)
            {
                store.All(collection.Key).AddRange(collection.Value.AsArray().Select(r => r.DeepClone().AsObject()));
            }
            return store;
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
