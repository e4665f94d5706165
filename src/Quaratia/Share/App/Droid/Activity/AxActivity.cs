using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using GalreRo.Service;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;
using System.Net;
using Xamarin.Forms;

namespace Quaratia.Share.App.Droid.Activity
{
    /// <summary>
    /// Base for app activities: makes sure Xamarin.Forms and the ValdeRo service are started before
    /// a subclass uses them.
    /// </summary>
    public abstract class AxActivity : AppCompatActivity
    {
        public const string RECONNECT_VALDERO_KEY = "reconnect_valdero_key";

        protected virtual bool AutoLogin => true;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            InitValdeRo(this, savedInstanceState);
        }

        private void InitValdeRo(Context activity, Bundle bundle)
        {
            // initialize Xamarin Forms UI
            if (!Forms.IsInitialized)
                Forms.Init(activity, bundle);

            // start ValdeRo
            if (!ValdeRo.Started)
            {
                // The first start passes the subclass's AutoLogin choice; later activities only
                // restart when a cookie has expired.
                ValdeRo.StartUp(AutoLogin);
            }
            else if (AutoLogin)
            {
                //Check to see if any cookie has expired
                var cookiesList = from object cookieObj in ValdeRo.COOKIES.GetCookies(new Uri(RequestBuilder.Server)) select cookieObj as Cookie;
                // One expired cookie for the current server is enough to restart the session; null
                // entries are skipped.
                if (cookiesList.Any(cookie => cookie != null && cookie.Expired))
                {
                    // we cannot log into expired cookies, start up again
                    try
                    {
                        // Reported as a handled error so expiry shows in crash reporting; any
                        // failure to report is ignored so the restart still runs.
                        Crashes.TrackError(new Exception("Testing exception: cookie expired"));
                    }
                    catch
                    {
                    }

                    ValdeRo.StartUp(AutoLogin);
                }
            }
        }
    }
}
