// Part of the Android stand-in: the phone itself. It boots the app's data folder and resources, runs activities and
// their back stack on the UI thread, and offers the user's operations (the device program's commands) as a small API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Android.Host
{
    public static class Phone
    {
        internal static readonly Looper Looper = new Looper();
        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        internal static readonly List<string> Toasts = new List<string>();
        internal static View Focus;
        internal static Resources Resources = new Resources();
        internal static string VersionName;
        internal static (Activity Caller, int RequestCode, string Title)? Chooser;

        public static string DataDir { get; private set; }

        public static Application Application { get; private set; }

        /// <summary>The last address handed to the browser.</summary>
        public static string Browser { get; internal set; }

        public static Activity TopActivity => Activities.LastOrDefault();

        /// <summary>Sets up the app's data folder (HOME) and loads the app's resources and manifest from the output folder.</summary>
        public static void Boot(string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            // Environment.SpecialFolder.Personal, the app's files folder on Android, is XDG's documents folder here.
            Environment.SetEnvironmentVariable("HOME", DataDir);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataDir);
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (Exception)
                {
                    // not a managed assembly of this app
                }
            }
            ResourceTable.Load();
            var manifest = Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
            VersionName = File.Exists(manifest) ? (string)XDocument.Load(manifest).Root.Attribute(LayoutLoader.ANDROID + "versionName") : null;
            Application = new Application();
        }

        /// <summary>Makes the calling thread the UI thread and starts the MainLauncher activity.</summary>
        public static void Launch()
        {
            Looper.Install();
            var main = ResourceTable.AppDesigner.Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            StartActivity(Application, new Intent(Application, main), -1);
            Run();
        }

        /// <summary>Runs the UI thread until it is quiet.</summary>
        public static void Run() => Looper.RunUntilQuiet();

        public static string Screen() => ScreenPrinter.Print();

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent.Component == null)
            {
                var data = intent.Data?.ToString() ?? "";
                if (intent.Action == Intent.ActionView && (data.StartsWith("http://") || data.StartsWith("https://")))
                {
                    Browser = data;
                }
                else if (intent.Action == Intent.ActionChooser && from is Activity caller && requestCode >= 0)
                {
                    Chooser = (caller, requestCode, intent.Extras.GetString(Intent.ExtraTitle));
                }
                else
                {
                    throw new ActivityNotFoundException($"No Activity found to handle Intent {{ act={intent.Action} dat={data} }}");
                }
                return;
            }
            Looper.Post(_ => LaunchNow(intent, from as Activity, requestCode), null);
        }

        private static bool NoHistory(Activity activity) => activity.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || activity.Intent.Flags.HasFlag(ActivityFlags.NoHistory);

        private static void LaunchNow(Intent intent, Activity caller, int requestCode)
        {
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                var index = Activities.FindLastIndex(a => a.GetType() == intent.Component);
                foreach (var above in index < 0 ? new List<Activity>() : Activities.Skip(index).Reverse().ToList())
                {
                    Destroy(above);
                }
            }
            var previous = TopActivity;
            previous?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Caller = requestCode >= 0 ? caller : null;
            activity.RequestCode = requestCode;
            Activities.Add(activity);
            activity.PerformCreate();
            activity.PerformStart();
            activity.PerformResume();
            var menu = new Menu();
            activity.OptionsMenu = activity.OnCreateOptionsMenu(menu) ? menu : null;
            if (previous != null && !previous.IsDestroyed)
            {
                previous.PerformStop();
                if (NoHistory(previous))
                {
                    Destroy(previous);
                }
            }
        }

        internal static void Finish(Activity activity)
        {
            activity.IsFinishing = true;
            Looper.Post(_ =>
            {
                if (activity.IsDestroyed)
                {
                    return;
                }
                var wasTop = activity == TopActivity;
                if (wasTop)
                {
                    activity.PerformPause();
                }
                Destroy(activity);
                var next = TopActivity;
                if (wasTop && next != null)
                {
                    if (activity.Caller == next)
                    {
                        next.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                    }
                    next.PerformRestart();
                    next.PerformStart();
                    next.PerformResume();
                }
            }, null);
        }

        private static void Destroy(Activity activity)
        {
            Activities.Remove(activity);
            Dialogs.RemoveAll(d => d.Context == activity);
            activity.IsFinishing = true;
            activity.IsDestroyed = true;
            activity.PerformDestroy();
        }

        /// <summary>The layout pass over the top activity's windows; true when a view laid itself out.</summary>
        internal static bool Layout() => Windows().SelectMany(ScreenPrinter.Shown).ToList().Any(v => v.Layout());

        /// <summary>The top activity's content, then its dialogs from the bottom up.</summary>
        internal static IEnumerable<View> Windows()
        {
            var top = TopActivity;
            if (top?.ContentView != null)
            {
                yield return top.ContentView;
            }
            foreach (var dialog in Dialogs.Where(d => d.Context == top && d.ContentView != null).ToList())
            {
                yield return dialog.ContentView;
            }
        }

        /// <summary>The views on the screen, the topmost dialog's first.</summary>
        private static IEnumerable<View> ShownTopmostFirst() => Windows().Reverse().SelectMany(ScreenPrinter.Shown);

        /// <summary>A view by id name: "name" or "name#N" for the Nth on the screen (from 1), the topmost dialog first.</summary>
        public static View Find(string idName)
        {
            var parts = idName.Split('#');
            var id = ResourceTable.Id("id", parts[0]);
            if (id == 0)
            {
                throw new CommandException($"no id named {parts[0]}");
            }
            var number = parts.Length > 1 ? int.Parse(parts[1]) : 1;
            return ShownTopmostFirst().Where(v => v.Id == id).Skip(number - 1).FirstOrDefault()
                ?? throw new CommandException($"no view {idName} on the screen");
        }

        private static T Find<T>(string idName) where T : View => Find(idName) as T ?? throw new CommandException($"{idName} is not a {typeof(T).Name}");

        /// <summary>Clears the toasts shown so far; the host calls it before each of the user's inputs.</summary>
        public static void ClearToasts() => Toasts.Clear();

        public static void Type(string id, string text)
        {
            var view = Find<TextView>(id);
            view.RequestFocus();
            view.Text = text;
        }

        public static void Click(string id)
        {
            var view = Find(id);
            if (!view.Enabled)
            {
                throw new CommandException($"{id} is disabled");
            }
            view.Touch();
        }

        public static void Item(string id, int position)
        {
            var view = Find(id);
            if (view is ListView list)
            {
                list.PerformItemClick(position);
            }
            else
            {
                (((ViewGroup)view).GetChildAt(position) ?? throw new CommandException($"{id} has no row {position}")).Touch();
            }
        }

        public static void Check(string id, bool on) => Find<CompoundButton>(id).Checked = on;

        public static void DialogButton(string which)
        {
            var dialog = Dialogs.LastOrDefault(d => d.Context == TopActivity) as AlertDialog ?? throw new CommandException("no alert dialog on the screen");
            var button = (DialogButtonType)Enum.Parse(typeof(DialogButtonType), which, ignoreCase: true);
            if (!dialog.Buttons.ContainsKey(button))
            {
                throw new CommandException($"the dialog has no {which} button");
            }
            dialog.Press(button);
        }

        public static void Back()
        {
            var top = TopActivity ?? throw new CommandException("the app is closed");
            var dialog = Dialogs.LastOrDefault(d => d.Context == top);
            if (dialog != null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
                return;
            }
            top.OnBackPressed();
        }

        /// <summary>An options menu item by id name, or "home" for the action bar's up button.</summary>
        public static void Menu(string id)
        {
            var top = TopActivity ?? throw new CommandException("the app is closed");
            IMenuItem item = id == "home"
                ? new Menu.Item(Android.Resource.Id.Home, "up")
                : (top.OptionsMenu as Menu)?.Items.FirstOrDefault(i => i.ItemId == ResourceTable.Id("id", id)) ?? throw new CommandException($"no menu item {id}");
            top.OnOptionsItemSelected(item);
        }

        public static void Refresh(string id) => Find<SwipeRefreshLayout>(id).Pull();

        public static void Swipe(string id, int page) => Find<ViewPager>(id).SetCurrentItem(page, true);

        /// <summary>Touches the view count times in quick succession (100 ms apart).</summary>
        public static void Tap(string id, int count)
        {
            var view = Find(id);
            var time = Looper.Now;
            for (var i = 0; i < count; i++, time += 100)
            {
                view.DispatchTouchEvent(MotionEvent.Obtain(time, time, MotionEventActions.Down, 0, 0, 0));
                view.DispatchTouchEvent(MotionEvent.Obtain(time, time + 50, MotionEventActions.Up, 0, 0, 0));
            }
        }

        private static WebView WebView() => ShownTopmostFirst().OfType<WebView>().FirstOrDefault() ?? throw new CommandException("no web view on the screen");

        /// <summary>The page calls a JavaScript interface object; as on Android, on a thread other than the UI thread.</summary>
        public static void Js(string name, string method, string argument)
        {
            var target = WebView().JavascriptInterfaces.TryGetValue(name, out var found) ? found : throw new CommandException($"no JavaScript interface {name}");
            var member = target.GetType().GetMethod(method) ?? throw new CommandException($"{name} has no method {method}");
            System.Threading.Tasks.Task.Run(() => member.Invoke(target, new object[] { argument })).Wait();
        }

        /// <summary>The page follows a link (relative to the current page).</summary>
        public static void Navigate(string url) => WebView().FollowLink(url);

        /// <summary>The page's file input asks for a file.</summary>
        public static void FileChooser() => WebView().ShowFileChooser();

        /// <summary>Answers the pending chooser (StartActivityForResult) with ok and a URI, or canceled.</summary>
        public static void Result(bool ok, string uri)
        {
            var (caller, requestCode, _) = Chooser ?? throw new CommandException("nothing is waiting for a result");
            Chooser = null;
            var data = ok && uri != null ? new Intent { Data = Net.Uri.Parse(uri) } : null;
            Looper.Post(_ => caller.PerformActivityResult(requestCode, ok ? App.Result.Ok : App.Result.Canceled, data), null);
        }

        public static void Wait(double seconds) => Looper.RunFor((long)(seconds * 1000));
    }
}

namespace Android.Host
{
    /// <summary>A command the screen cannot carry out (no such view, nothing waiting); not a fault of the app.</summary>
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }

        public static class Layout
        {
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}
