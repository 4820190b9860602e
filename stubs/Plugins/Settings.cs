// Stand-in for the Plugin.Settings package: values kept in settings.json in a folder the host names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings.Abstractions
{
    /// <summary>Values stored under a key; a missing key reads as the default given.</summary>
    public interface ISettings
    {
        /// <summary>
        /// The package's ISettings methods also take an optional file name, and the interface has
        /// Remove, Clear and Contains; this stub has none of these.
        /// </summary>
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        double GetValueOrDefault(string key, double defaultValue);
        Guid GetValueOrDefault(string key, Guid defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        /// <summary>Stores the value (null removes the key); true when the stored value changed.</summary>
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, double value);
        bool AddOrUpdateValue(string key, Guid value);
        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        static string folder;

        /// <summary>The store; it lives in memory until the host names a <see cref="Folder"/>.</summary>
        public static ISettings Current { get; private set; } = new SettingsFile(null);

        /// <summary>
        /// The folder of settings.json. Setting it (re)loads the values kept there, as a restart
        /// of the app does; every change is written back at once.
        /// </summary>
        public static string Folder
        {
            get { return folder; }
            set
            {
                folder = value;
                Current = new SettingsFile(value == null ? null : Path.Combine(value, "settings.json"));
            }
        }

        /// <summary>
        /// The package keeps values in the platform's preferences store. This stub keeps them in a
        /// dictionary and, once a folder is set, rewrites the whole JSON file on every change.
        /// </summary>
        sealed class SettingsFile : ISettings
        {
            readonly string path;
            readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public SettingsFile(string path)
            {
                this.path = path;
                if (path != null && File.Exists(path))
                    values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? values;
            }

            public string GetValueOrDefault(string key, string defaultValue) => Read(key, defaultValue, s => s);
            public bool GetValueOrDefault(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);
            public int GetValueOrDefault(string key, int defaultValue) => Read(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));
            public double GetValueOrDefault(string key, double defaultValue) => Read(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));
            public Guid GetValueOrDefault(string key, Guid defaultValue) => Read(key, defaultValue, Guid.Parse);
            public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Read(key, defaultValue, s => DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));

            public bool AddOrUpdateValue(string key, string value) => Write(key, value);
            public bool AddOrUpdateValue(string key, bool value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
            public bool AddOrUpdateValue(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
            public bool AddOrUpdateValue(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));
            public bool AddOrUpdateValue(string key, Guid value) => Write(key, value.ToString());
            public bool AddOrUpdateValue(string key, DateTime value) => Write(key, value.ToString("o", CultureInfo.InvariantCulture));

            /// <summary>
            /// A stored text that does not parse as the requested type throws from the parse
            /// delegate here; it does not fall back to the default.
            /// </summary>
            T Read<T>(string key, T defaultValue, Func<string, T> parse)
            {
                lock (values)
                    return values.TryGetValue(key, out var text) ? parse(text) : defaultValue;
            }

            bool Write(string key, string text)
            {
                lock (values)
                {
                    values.TryGetValue(key, out var old);
                    if (old == text)
                        return false;
                    if (text == null)
                        values.Remove(key);
                    else
                        values[key] = text;
                    if (path != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
                    }
                    return true;
                }
            }
        }
    }
}
