// Stand-in for Android.OS: bundles, the UI thread's handler, build info and storage folders.
using System;
using System.Collections.Generic;
using Android.Host;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public interface IBinder
    {
    }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public bool ContainsKey(string key) => Values.ContainsKey(key);

        public void Remove(string key) => Values.Remove(key);

        private T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;

        public string GetString(string key) => Get<string>(key, null);

        public string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public bool GetBoolean(string key) => Get(key, false);

        public bool GetBoolean(string key, bool defaultValue) => Get(key, defaultValue);

        public int GetInt(string key, int defaultValue) => Get(key, defaultValue);

        public void PutString(string key, string value) => Values[key] = value;

        public void PutBoolean(string key, bool value) => Values[key] = value;

        public void PutInt(string key, int value) => Values[key] = value;
    }

    /// <summary>Posts to the UI thread's looper.</summary>
    public class Handler : Java.Lang.Object
    {
        public bool PostDelayed(Action action, long delayMillis)
        {
            Phone.Looper.PostAt(Phone.Looper.Now + delayMillis, _ => action(), null);
            return true;
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at P (28) in this stub, whereas Android reports the API level of the device it
            /// runs on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        /// <summary>
        /// A folder under the device's data folder here, not the shared external storage that
        /// Android returns.
        /// </summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(System.IO.Path.Combine(Phone.DataDir, "sdcard", type));
    }
}
