// Stand-in for Xam.Plugins.Settings' CrossSettings: the settings file at RENRARIX_SETTINGS_FILE, or RenraRix/settings.json under the user's local app data.
using System;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static FileSettings _current;

        /// <summary>
        /// The store of the file the setting names now (a new RENRARIX_SETTINGS_FILE, as a new
        /// device, starts from that file).
        /// </summary>
        public static ISettings Current
        {
            get
            {
                string path = SettingsPath();
                var current = _current;
                if (current == null || current.FilePath != path)
                {
                    current = _current = new FileSettings(path);
                }
                return current;
            }
        }

        private static string SettingsPath()
        {
            string path = Environment.GetEnvironmentVariable("RENRARIX_SETTINGS_FILE");
            if (!string.IsNullOrEmpty(path))
            {
                return path;
            }
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenraRix", "settings.json");
        }
    }
}
