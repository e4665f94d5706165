/*
 * Acts as the launcher entry, kept out of history. It initialises Xamarin.Forms and AppCenter,
 * marks ValdeRo as not started, and routes by the last saved session: none opens LoginActivity,
 * otherwise ValdeRoActivity opens with ClearTop. It then finishes itself.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using GalreRo.Service;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Quaratia.Share.App.Droid.Activity
{
    [Activity(Theme = "@style/Theme.Splash",
        MainLauncher = true,
        NoHistory = true,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout)]
    public class SplashActivity : global::Android.App.Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //initialize Xamarin Forms UI
            Forms.Init(this, bundle);

            // initialize AppCenter
            AppCenter.Start("<appcenter-app-secret>",
                typeof(Analytics), typeof(Crashes));

            var type = Xamarin.Forms.DependencyService.Get<GalreRo.Dependency.ISettingsStore>().GetLastSession();
            // Resetting this makes the next AxActivity, such as LoginActivity, call
            // ValdeRo.StartUp again.
            ValdeRo.Started = false;
            if (type == SessionType.None)
            {
                StartActivity(typeof(LoginActivity));
            }
            else
            {
                var loginIntent = new Intent(this, typeof(ValdeRoActivity));
                loginIntent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(loginIntent);
            }

            Finish();
        }
    }
}
