// Stand-in for Xam.Plugins.Settings' platform store: keeps each value as an invariant string in a JSON file that outlives the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Only string, bool, int and DateTime values are kept here, unlike the plugin, which also
    /// takes long, float, double, decimal and Guid and offers Remove, Clear and Contains.
    /// </summary>
    internal class FileSettings : ISettings
    {
        private readonly string _path;
        private readonly object _lock = new object();
        private Dictionary<string, string> _values;

        public FileSettings(string path)
        {
            _path = path;
        }

        public string FilePath => _path;

        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Read(key, out string value) ? value : defaultValue;
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return Read(key, out string value) ? bool.Parse(value) : defaultValue;
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            return Read(key, out string value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            return Read(key, out string value) ? DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            return Write(key, value);
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return Write(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, int value)
        {
            return Write(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, DateTime value)
        {
            return Write(key, value.ToString("o", CultureInfo.InvariantCulture));
        }

        private bool Read(string key, out string value)
        {
            lock (_lock)
            {
                Load();
                return _values.TryGetValue(key, out value) && value != null;
            }
        }

        private bool Write(string key, string value)
        {
            lock (_lock)
            {
                Load();
                _values[key] = value;
                string folder = Path.GetDirectoryName(Path.GetFullPath(_path));
                Directory.CreateDirectory(folder);
                string temp = _path + ".tmp";
                File.WriteAllText(temp, JsonSerializer.Serialize(_values));
                File.Move(temp, _path, true);
                return true;
            }
        }

        private void Load()
        {
            if (_values != null)
            {
                return;
            }
            _values = File.Exists(_path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }
    }
}
