// Stand-in for Android.Preferences and Android.Content.ISharedPreferences: the default preferences, persisted as JSON
// in the device's data folder so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.Content;
using Android.Host;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);

        bool GetBoolean(string key, bool defValue);

        int GetInt(string key, int defValue);

        ICollection<string> GetStringSet(string key, ICollection<string> defValues);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutInt(string key, int value);

        /// <summary>The set keeps the order it was given in.</summary>
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);

        ISharedPreferencesEditor Remove(string key);

        bool Commit();
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>
        /// Each call reads the file into a new object here, so one object's uncommitted changes are
        /// unseen by another, while Android hands out one cached instance per file.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new SharedPreferences(Path.Combine(Phone.DataDir, "shared_prefs", "default.json"));
    }

    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly string _File;
        private readonly JsonObject _Values;

        public SharedPreferences(string file)
        {
            _File = file;
            _Values = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
        }

        private T Get<T>(string key, T defValue, JsonValueKind kind) => _Values[key] is JsonNode node && node.GetValueKind() == kind ? node.GetValue<T>() : defValue;

        public string GetString(string key, string defValue) => Get(key, defValue, JsonValueKind.String);

        public bool GetBoolean(string key, bool defValue) => _Values[key] is JsonNode node && (node.GetValueKind() == JsonValueKind.True || node.GetValueKind() == JsonValueKind.False) ? node.GetValue<bool>() : defValue;

        public int GetInt(string key, int defValue) => Get(key, defValue, JsonValueKind.Number);

        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => _Values[key] is JsonArray array ? array.Select(x => x.GetValue<string>()).ToList() : defValues;

        /// <summary>
        /// Returns the preferences themselves, so a Put is visible to Get at once, before Commit,
        /// unlike Android, whose editor holds changes until commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            _Values[key] = value;
            return this;
        }

        public ISharedPreferencesEditor PutBoolean(string key, bool value)
        {
            _Values[key] = value;
            return this;
        }

        public ISharedPreferencesEditor PutInt(string key, int value)
        {
            _Values[key] = value;
            return this;
        }

        public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values)
        {
            _Values[key] = new JsonArray(values.Select(v => (JsonNode)v).ToArray());
            return this;
        }

        public ISharedPreferencesEditor Remove(string key)
        {
            _Values.Remove(key);
            return this;
        }

        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_File));
            File.WriteAllText(_File, _Values.ToJsonString());
            return true;
        }
    }
}
