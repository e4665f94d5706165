/*
 * Lets the user type or pick a server address and turns it into an absolute address. It then
 * fetches that server's configuration through ValdeRo.GetConfig and opens EnterpriseLoginActivity
 * with the host, the business flag, and the configuration's SAML address and LDAP setting. The
 * flag is read once in OnCreate and is only passed on, so it sets both the title here and the mode
 * of the next screen. Any exception while fetching or starting shows a connection-error alert and
 * keeps the user on this screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using GalreRo.Dependency;
using GalreRo.Service;
using GalreRo.Utils;
using Quaratia.Share.App.Droid.Utilities;
using Xamarin.Forms;
using Button = Android.Widget.Button;

namespace Quaratia.Share.App.Droid.Activity
{
    /// <summary>
    /// Host entry for business (IS_ACB_KEY true) and on-premises sign-in: the server's configuration is fetched, then
    /// the enterprise login screen opens for that host.
    /// </summary>
    [Activity(Label = "EnterHostActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EnterHostActivity : AxActivity
    {
        private bool _IsACB;

        protected override bool AutoLogin => false;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // A saved bundle wins over the launching intent; with neither, or without the key, the
            // mode is on-premises (false).
            _IsACB = (bundle ?? Intent.Extras)?.GetBoolean(LoginActivityBase.IS_ACB_KEY) ?? false;

            SetContentView(Resource.Layout.EnterHostLayout);
            FindViewById<TextView>(Resource.Id.hostTitleText).Text = _IsACB ? "SIGN IN TO QUARATIA CLOUD FOR BUSINESS" : "SIGN IN TO QUARATIA CLOUD ON-PREMISES";

            // Servers signed in to before are offered, the most recent first.
            var hostText = FindViewById<AutoCompleteTextView>(Resource.Id.hostText);
            hostText.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleDropDownItem1Line, DependencyService.Get<ISettingsStore>().GetServerList());

            // The address is read when the button is pressed, not when the handler is attached.
            FindViewById<Button>(Resource.Id.continueButton).Click += async (sender, e) => await ContinueToLogin(hostText.Text);
            FindViewById<TextView>(Resource.Id.backToLoginText).Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(LoginActivity));
                // ClearTop returns to an existing LoginActivity by closing the screens above it,
                // rather than stacking another one.
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
            };
        }

        private async System.Threading.Tasks.Task ContinueToLogin(string text)
        {
            var host = text.Trim().TrimEnd('/');
            if (!host.Contains("://"))
            {
                host = "https://" + host;
            }

            var progressDialog = ProgressDialog.Show(this, "Please wait...", "Connecting...", true);
            try
            {
                var config = await ValdeRo.GetConfig(host);
                var intent = new Intent(this, typeof(EnterpriseLoginActivity));
                intent.PutExtra(LoginActivityBase.HOST_KEY, host);
                intent.PutExtra(LoginActivityBase.IS_ACB_KEY, _IsACB);
                intent.PutExtra(LoginActivityBase.SAML_URL_KEY, config.SamlUrl);
                intent.PutExtra(LoginActivityBase.LDAP_ENABLED_KEY, config.LdapAuthenticationEnabled);
                StartActivity(intent);
            }
            catch (Exception)
            {
                var builder = AndroidController.GetAlertBuilder(this);
                builder.SetMessage(AxConstants.CONNECTION_ERROR);
                builder.SetNeutralButton("OK", delegate { });
                builder.Create().Show();
            }
            finally
            {
                // Runs after success and failure alike, so the dialog closes either way.
                progressDialog.Dismiss();
            }
        }
    }
}
