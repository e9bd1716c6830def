// Stands in for Microsoft.Maui.Storage.Preferences (Microsoft.Maui.Essentials): key/value pairs per shared name,
// kept in the JSON file preferences.json under MELTAVO_DATA_DIR, so they survive a restart of the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Microsoft.Maui.Storage
{
    public static class Preferences
    {
        private const string DefaultSharedName = "Microsoft.Maui.Essentials.preferences";
        private static readonly object _lock = new object();

        /// <summary>
        /// Every shared name is kept in this one JSON file, unlike MAUI, which keeps preferences in
        /// the platform's own store, such as Android's SharedPreferences.
        /// </summary>
        private static string FilePath => Path.Combine(DataFolder.Root, "preferences.json");

        // shared name -> key -> stored value in invariant text
        private static Dictionary<string, Dictionary<string, string>> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, Dictionary<string, string>>();
            try
            {
                return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
                       ?? new Dictionary<string, Dictionary<string, string>>();
            }
            catch (JsonException)
            {
                return new Dictionary<string, Dictionary<string, string>>();
            }
        }

        private static void Save(Dictionary<string, Dictionary<string, string>> all)
        {
            var path = FilePath;
            var tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, path, true);
        }

        private static string Name(string sharedName) => string.IsNullOrEmpty(sharedName) ? DefaultSharedName : sharedName;

        public static bool ContainsKey(string key) => ContainsKey(key, null);

        public static bool ContainsKey(string key, string sharedName)
        {
            lock (_lock)
                return Load().TryGetValue(Name(sharedName), out var store) && store.ContainsKey(key);
        }

        public static void Remove(string key) => Remove(key, null);

        public static void Remove(string key, string sharedName)
        {
            lock (_lock)
            {
                var all = Load();
                if (all.TryGetValue(Name(sharedName), out var store) && store.Remove(key))
                    Save(all);
            }
        }

        public static T Get<T>(string key, T defaultValue) => Get(key, defaultValue, null);

        public static T Get<T>(string key, T defaultValue, string sharedName)
        {
            string text;
            lock (_lock)
            {
                if (!Load().TryGetValue(Name(sharedName), out var store) || !store.TryGetValue(key, out text))
                    return defaultValue;
            }
            if (text == null)
                return defaultValue;
            try
            {
                return (T)FromText(text, typeof(T));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return defaultValue;
            }
        }

        public static void Set<T>(string key, T value) => Set(key, value, null);

        public static void Set<T>(string key, T value, string sharedName)
        {
            lock (_lock)
            {
                var all = Load();
                var name = Name(sharedName);
                if (!all.TryGetValue(name, out var store))
                    all[name] = store = new Dictionary<string, string>();
                if (value == null)
                    store.Remove(key);
                else
                    store[key] = ToText(value);
                Save(all);
            }
        }

        private static string ToText(object value)
        {
            switch (value)
            {
                case DateTime d: return d.ToBinary().ToString(CultureInfo.InvariantCulture);
                case DateTimeOffset o: return o.ToString("O", CultureInfo.InvariantCulture);
                case float f: return f.ToString("R", CultureInfo.InvariantCulture);
                case double d: return d.ToString("R", CultureInfo.InvariantCulture);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        /// <summary>
        /// Any type that Enum.Parse or Convert.ChangeType can read back is accepted here, while
        /// MAUI throws NotSupportedException for a type outside its fixed list of supported ones.
        /// </summary>
        private static object FromText(string text, Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(string)) return text;
            if (t == typeof(DateTime)) return DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture));
            if (t == typeof(DateTimeOffset)) return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture);
            if (t == typeof(bool)) return bool.Parse(text);
            if (t.IsEnum) return Enum.Parse(t, text);
            return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }
    }
}
