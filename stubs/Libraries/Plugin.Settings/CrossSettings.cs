// Stand-in for Xam.Plugins.Settings' CrossSettings: the settings file at RENRARIX_SETTINGS_FILE, or RenraRix/settings.json under the user's local app data.
using System;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new FileSettings(SettingsPath()));

        public static ISettings Current => _current.Value;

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
