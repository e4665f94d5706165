// Stand-in for Xamarin's platform parts: Xamarin.Forms.Forms (the Android platform class; the real Xamarin.Forms package
// provides DependencyService), Xamarin.Essentials (VersionTracking, Launcher) and Xamarin.Auth's account store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Host;
using Android.OS;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static Context Context { get; private set; }

        /// <summary>
        /// Only the context and platform services are set and the bundle is ignored, unlike
        /// Xamarin.Forms, which also registers its renderers.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            IsInitialized = true;
        }

        /// <summary>Only what DependencyService needs: the loaded assemblies, to find [assembly: Dependency] registrations.</summary>
        private class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Phone.Looper.IsUiThread;

            public string RuntimePlatform => Device.Android;

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public void BeginInvokeOnMainThread(Action action) => Phone.Looper.Post(_ => action(), null);

            /// <summary>
            /// Ticker creation throws in this stub, whereas Xamarin.Forms supplies a platform
            /// ticker for animations.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();

            public string GetHash(string input) => throw new NotSupportedException();

            public string GetMD5Hash(string input) => throw new NotSupportedException();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => Phone.Browser = uri.ToString();

            /// <summary>
            /// Device.StartTimer throws in this stub, whereas Xamarin.Forms runs the callback on
            /// each interval until it returns false.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

            public void QuitApplication() => throw new NotSupportedException();

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();

            /// <summary>
            /// The theme is fixed at Light here, whereas Xamarin.Forms reports the device's current
            /// theme.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public Color GetNamedColor(string name) => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        /// <summary>The app manifest's android:versionName.</summary>
        public static string CurrentVersion => Phone.VersionName;
    }

    public static class Launcher
    {
        /// <summary>Hands the address to the device's browser.</summary>
        public static Task OpenAsync(string uri)
        {
            Phone.Browser = uri;
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>Accounts per service id, in a file in the data folder; the last saved comes first. Its tasks complete
    /// synchronously.</summary>
    public static class SecureStorageAccountStore
    {
        private static string FileFor(string serviceId) => Path.Combine(Phone.DataDir, "accounts", serviceId + ".json");

        private static List<Account> Load(string serviceId) => File.Exists(FileFor(serviceId)) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(FileFor(serviceId))) : new List<Account>();

        private static void Store(string serviceId, List<Account> accounts)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileFor(serviceId)));
            File.WriteAllText(FileFor(serviceId), JsonConvert.SerializeObject(accounts));
        }

        public static Task SaveAsync(Account account, string serviceId)
        {
            var accounts = Load(serviceId).Where(a => a.Username != account.Username).ToList();
            accounts.Insert(0, account);
            Store(serviceId, accounts);
            return Task.CompletedTask;
        }

        public static Task<List<Account>> FindAccountsForServiceAsync(string serviceId) => Task.FromResult(Load(serviceId));

        public static Task RemoveAsync(Account account, string serviceId)
        {
            Store(serviceId, Load(serviceId).Where(a => a.Username != account.Username).ToList());
            return Task.CompletedTask;
        }
    }
}
