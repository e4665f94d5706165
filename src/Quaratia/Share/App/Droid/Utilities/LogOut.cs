using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Widget;
using GalreRo.Dependency;
using GalreRo.Service;
using GalreRo.Utils;
using Microsoft.AppCenter.Crashes;
using Quaratia.Share.App.Droid.Activity;
using Quaratia.Share.App.Droid.Utilities;
using Xamarin.Forms;

// In the app's root namespace: CloudPrototypeListFragment also imports ValdeRo's members, whose LogOut method would
// hide a class of this name from an imported namespace.
namespace Quaratia.Share.App.Droid
{
    /// <summary>
    /// The ways out of a session: the user's own log out, a rejected session and a lost connection.
    /// </summary>
    public static class LogOut
    {
        /// <summary>
        /// Set by the first error logout so that other failing callers do not log out again; a successful sign-in
        /// clears it.
        /// </summary>
        public static bool LogoutAlreadyPerformed = false;

        public static void VerifyLogout(Android.App.Activity activity)
        {
            var builder = AndroidController.GetAlertBuilder(activity);
            builder.SetTitle(activity.GetString(Resource.String.log_out));
            builder.SetMessage(activity.GetString(Resource.String.log_out_message));
            builder.SetNegativeButton("CANCEL", delegate { });
            builder.SetPositiveButton("LOG OUT", async delegate
            {
                await FullLogout();
                OpenLogin(activity);
            });
            builder.Create().Show();
        }

        /// <summary>
        /// The server no longer accepts the session: logs out fully, shows the message and opens the login screen.
        /// </summary>
        public static async Task AuthenticateErrorLogout(string message, Android.App.Activity activity)
        {
            if (LogoutAlreadyPerformed || activity == null)
            {
                return;
            }
            LogoutAlreadyPerformed = true;
            await FullLogout();
            Toast.MakeText(activity, message, ToastLength.Long).Show();
            OpenLogin(activity);
        }

        /// <summary>
        /// The server cannot be reached: keeps the login as offline and opens the local list.
        /// </summary>
        public static async Task NetworkErrorLogout(Exception exception, Android.App.Activity activity)
        {
            Crashes.TrackError(exception);
            if (LogoutAlreadyPerformed || activity == null)
            {
                return;
            }
            LogoutAlreadyPerformed = true;
            await ValdeRo.LogOut(keepLoginAsOffline: true);
            Toast.MakeText(activity, AxConstants.CONNECTION_ERROR, ToastLength.Long).Show();
            var intent = new Intent(activity, typeof(ValdeRoActivity));
            intent.PutExtra(ValdeRoActivity.STARTUP_AS_LOCAL_KEY, true);
            intent.PutExtra(AxActivity.RECONNECT_VALDERO_KEY, false);
            intent.SetFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
        }

        private static async Task FullLogout()
        {
            await ValdeRo.LogOut();
            await DependencyService.Get<ISettingsStore>().DeleteAccountInfo();
        }

        private static void OpenLogin(Android.App.Activity activity)
        {
            var intent = new Intent(activity, typeof(LoginActivity));
            intent.SetFlags(ActivityFlags.ClearTop);
            activity.StartActivity(intent);
            activity.Finish();
        }
    }
}
