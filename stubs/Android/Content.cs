// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res: contexts, intents, resources.
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views.InputMethods;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";

        public Res.Resources Resources => Phone.Resources;

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual void StartActivity(Intent intent) => Phone.StartActivity(this, intent, -1);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        /// <summary>
        /// Only the input method service exists here; any other name gives null, while Android
        /// returns a service for each known name, such as clipboard or connectivity.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == InputMethodService ? new InputMethodManager() : null;
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        ClearTop = 0x04000000,
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(System.Type type)
        {
            ClassName = type.FullName;
        }

        public string ClassName { get; }
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private Bundle _Extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public Intent(Context packageContext, System.Type type)
        {
            // packageContext is not used here; Android takes the package name from it.
            Component = type;
        }

        public string Action { get; set; }

        public Net.Uri Data { get; set; }

        public System.Type Component { get; }

        public ActivityFlags Flags { get; private set; }

        public string Type { get; private set; }

        public List<string> Categories { get; } = new List<string>();

        /// <summary>Null until an extra is put, as on Android.</summary>
        public Bundle Extras => _Extras;

        private Intent Put(string name, object value)
        {
            (_Extras ?? (_Extras = new Bundle())).Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable[] value) => Put(name, value);

        public void RemoveExtra(string name) => _Extras?.Values.Remove(name);

        public Intent PutExtras(Bundle extras)
        {
            foreach (var pair in extras.Values)
            {
                Put(pair.Key, pair.Value);
            }
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddCategory(string category)
        {
            Categories.Add(category);
            return this;
        }

        /// <summary>Only the app's own activities resolve: this device has no other apps.</summary>
        public ComponentName ResolveActivity(PM.PackageManager packageManager) => Component == null ? null : new ComponentName(Component);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        ScreenSize = 0x400,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public class PackageManager : Java.Lang.Object
    {
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
    }

    /// <summary>The app's resources: ids resolve through the Resource classes, values through the Resources folders in the output.</summary>
    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        /// <summary>A fixed phone screen.</summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3f };

        public string GetString(int id) => ResourceTable.Value("string", id);

        public int GetColor(int id) => Color.ParseColor(ResourceTable.Value("color", id)).ToArgb();

        public int GetDimensionPixelSize(int id)
        {
            var value = ResourceTable.Value("dimen", id);
            var unit = value.Length > 2 ? value.Substring(value.Length - 2) : "";
            var number = float.Parse(unit == "px" || unit == "dp" ? value.Substring(0, value.Length - 2) : value, System.Globalization.CultureInfo.InvariantCulture);
            // Only px and dp suffixes are read here, with dp rounded as Android does (1.5dp at
            // density 3 is 4.5, plus 0.5 gives 5); Android also converts sp, pt, in and mm.
            return (int)(unit == "px" ? number : number * DisplayMetrics.Density + 0.5f);
        }

        public Drawable GetDrawable(int id)
        {
            var (kind, name) = ResourceTable.Name(id);
            if (kind == "color")
            {
                return new ColorDrawable(new Color(GetColor(id)));
            }
            if (kind != "drawable" || !ResourceTable.HasFile("drawable", name))
            {
                throw new NotFoundException($"Resource ID #0x{id:x} ({kind}/{name}) is not a drawable");
            }
            return new BitmapDrawable(name);
        }
    }
}
