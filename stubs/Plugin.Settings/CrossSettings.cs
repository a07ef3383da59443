// Stand-in for Xam.Plugins.Settings (not served here): a key/value store kept in Settings.json in the app's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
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

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    /// <summary>
    /// Every call reads the file again, so a value written by another instance (or before a
    /// restart) is seen at once.
    /// </summary>
    class FileSettings : ISettings
    {
        /// <summary>
        /// Values go to one JSON file under the local application data folder, where
        /// Xam.Plugins.Settings on Android keeps them in the app's shared preferences.
        /// </summary>
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Settings.json");

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
        }

        static bool Save(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
            return true;
        }

        static string Read(string key) => Load().TryGetValue(key, out var value) ? value : null;

        public string GetValueOrDefault(string key, string defaultValue) => Read(key) ?? defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue) => Read(key) is string s ? bool.Parse(s) : defaultValue;

        public int GetValueOrDefault(string key, int defaultValue) => Read(key) is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Read(key) is string s ? DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

        public bool AddOrUpdateValue(string key, string value) => Save(key, value);

        public bool AddOrUpdateValue(string key, bool value) => Save(key, value.ToString());

        public bool AddOrUpdateValue(string key, int value) => Save(key, value.ToString(CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, DateTime value) => Save(key, value.ToString("o", CultureInfo.InvariantCulture));
    }
}
