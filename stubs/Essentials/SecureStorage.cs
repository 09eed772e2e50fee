// Device stand-in for Xamarin.Essentials.SecureStorage: values kept in a JSON file in the device folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Values sit unencrypted in the JSON file, while Xamarin.Essentials encrypts them with the
    /// platform's key store.
    /// </summary>
    public static class SecureStorage
    {
        static readonly object gate = new object();

        public static Task<string> GetAsync(string key)
        {
            lock (gate)
            {
                Load().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                var removed = values.Remove(key);
                Save(values);
                return removed;
            }
        }

        static string FilePath => Path.Combine(DeviceSettings.Folder, "secure-storage.json");

        static Dictionary<string, string> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        static void Save(Dictionary<string, string> values)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }
}
