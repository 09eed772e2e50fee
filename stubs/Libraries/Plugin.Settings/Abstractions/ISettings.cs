// Stand-in for Xam.Plugins.Settings' Plugin.Settings.Abstractions.ISettings: typed reads and writes of the app's saved settings.
using System;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string, bool, int and DateTime overloads are here; the plugin's interface also offers
    /// Remove, Clear and Contains.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool GetValueOrDefault(string key, bool defaultValue);

        int GetValueOrDefault(string key, int defaultValue);

        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool AddOrUpdateValue(string key, bool value);

        bool AddOrUpdateValue(string key, int value);

        bool AddOrUpdateValue(string key, DateTime value);
    }
}
