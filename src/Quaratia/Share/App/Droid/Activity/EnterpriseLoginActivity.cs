/*
 * Shows the sign-in screen for an on-premises or cloud-for-business server. The host, SAML URL,
 * ACB flag and LDAP flag come from the intent extras or from saved state. OnCreate reads them into
 * fields, inflates the layout and only then calls InitializeLayout, which sets titles, hints and
 * visible options from those flags and wires the handlers. Password sign-in goes through the
 * inherited DoLogin and SAML sign-in through DoSamlLogin, both given the host. The _Extras bundle
 * is kept so it can be handed back when the user leaves the SAML web view.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Crashes;
using Xamarin.Auth;

namespace Quaratia.Share.App.Droid.Activity
{
    [Activity(Label = "EnterpriseLoginActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EnterpriseLoginActivity : LoginActivityBase
    {
        /// <summary>
        /// Filled in on first use by the LoginButton property, so later reads reuse the same view
        /// instead of searching the layout again.
        /// </summary>
        private Button _LoginButton;
        private string _Host;
        private bool _IsACB;
        private bool _LdapEnabled;
        private string _SAMLUrl;
        /// <summary>
        /// Kept after OnCreate because OnBackPressed passes this same bundle to ReturnFromSamlIdp.
        /// </summary>
        private Bundle _Extras;

        protected override Button LoginButton => _LoginButton ?? (_LoginButton = FindViewById<Button>(Resource.Id.loginButton));
        protected override bool IsEnterprise => true;
        protected override int EmailFieldId => Resource.Id.emailText;
        protected override int PasswordFieldId => Resource.Id.passwordText;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Window.SetSoftInputMode(SoftInput.AdjustResize | SoftInput.StateHidden);

            // A restored instance state is read in place of the launching intent, so
            // OnSaveInstanceState saves these values too.
            _Extras = bundle ?? Intent.Extras;
            // Each key is read only if present, so a missing key leaves its field at the default:
            // null for strings and false for flags.
            if (_Extras != null)
            {
                if (_Extras.ContainsKey(LoginActivityBase.HOST_KEY))
                {
                    _Host = _Extras.GetString(LoginActivityBase.HOST_KEY);
                }
                if (_Extras.ContainsKey(LoginActivityBase.SAML_URL_KEY))
                {
                    _SAMLUrl = _Extras.GetString(LoginActivityBase.SAML_URL_KEY);
                }
                if (_Extras.ContainsKey(LoginActivityBase.IS_ACB_KEY))
                {
                    _IsACB = _Extras.GetBoolean(LoginActivityBase.IS_ACB_KEY);
                }
                if (_Extras.ContainsKey(LoginActivityBase.LDAP_ENABLED_KEY))
                {
                    _LdapEnabled = _Extras.GetBoolean(LoginActivityBase.LDAP_ENABLED_KEY);
                }
            }

            // The layout must be inflated before InitializeLayout, because every FindViewById call
            // there needs these views to exist.
            SetContentView(Resource.Layout.loginLayout);
            InitializeLayout();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString(LoginActivityBase.HOST_KEY, _Host);
            outState.PutString(LoginActivityBase.SAML_URL_KEY, _SAMLUrl);
            outState.PutBoolean(LoginActivityBase.IS_ACB_KEY, _IsACB);
            outState.PutBoolean(LoginActivityBase.LDAP_ENABLED_KEY, _LdapEnabled);
        }

        private void InitializeLayout()
        {
            SetBackground(Resource.Id.container);

            TextView serverTextView = FindViewById<TextView>(Resource.Id.server);

            if (_Host != null && _Host.Contains("https://"))
            {
                serverTextView.Text = _Host.Substring(8);
            }
            if (_Host != null && _Host.Contains("http://"))
            {
                serverTextView.Text = _Host.Substring(7);
            }

            TextView titleTextView = FindViewById<TextView>(Resource.Id.titleText);
            TextView backTextView = FindViewById<TextView>(Resource.Id.backToServerText);
            if (_IsACB)
            {
                titleTextView.Text = "SIGN IN TO QUARATIA CLOUD FOR BUSINESS";
                backTextView.Text = "Back To Domain";
                EmailField.Hint = "Email";
            }
            else
            {
                titleTextView.Text = "SIGN IN TO QUARATIA CLOUD ON-PREMISES";
                backTextView.Text = "Back To Server";
                EmailField.Hint = "Username or Email";
            }

            // This line decides the final hint. It is "Username or Email" only for a non-ACB
            // server with LDAP enabled, and "Email" in every other case.
            EmailField.Hint = (_IsACB || !_LdapEnabled) ? "Email" : "Username or Email";
                
            TextView forgotPasswordTextView = FindViewById<TextView>(Resource.Id.forgotPasswordText);
            // LDAP accounts hide the forgot-password link. Otherwise the handler is attached only
            // when none exists yet, so a repeated setup does not stack click handlers.
            if (_LdapEnabled)
            {
                forgotPasswordTextView.Visibility = ViewStates.Gone;
            }
            else if (!forgotPasswordTextView.HasOnClickListeners)
            {
                forgotPasswordTextView.Click += (sender, e) =>
                {
                    try
                    {
                        var intent = new Intent(this, typeof(ForgotPasswordActivity));
                        // The text currently in the email field is passed along, so the next
                        // screen can start with it.
                        intent.PutExtra(LoginActivityBase.EMAIL_INTENT_KEY, EmailField.Text);
                        intent.PutExtra(LoginActivityBase.HOST_KEY, _Host);
                        intent.PutExtra(LoginActivityBase.SERVER_TYPE_NAME_KEY, "Quaratia Cloud " + (_IsACB ? "for Business" : "On-Premises"));
                        StartActivity(intent);
                    }
                    catch (Exception exception)
                    {
                        // A failure to open the screen is reported to App Center instead of
                        // crashing the app.
                        Crashes.TrackError(exception);
                    }
                };
            }

            // Without a SAML URL, the whole block of alternative login options is hidden.
            if (string.IsNullOrEmpty(_SAMLUrl))
            {
                FindViewById<LinearLayout>(Resource.Id.loginOptions).Visibility = ViewStates.Gone;
            }

            backTextView.Paint.UnderlineText = true;

            LoginButton.Click += async (sender, e) =>
                await DoLogin(EmailField.Text, PasswordField, _Host, null, false, "");

            EmailField.EditorAction += (sender, e) => PasswordField.RequestFocus();
            // The keyboard action on the password field sends focus back to an empty email field.
            // Otherwise it triggers the same DoLogin handler as a tap on the button.
            PasswordField.EditorAction += (sender, e) =>
            {
                if (string.IsNullOrEmpty(EmailField.Text))
                    EmailField.RequestFocus();
                else
                    LoginButton.CallOnClick();
            };

            if (!backTextView.HasOnClickListeners)
            {
                backTextView.Click += (sender, e) =>
                {
                    var intent = new Intent(this, typeof(EnterHostActivity));
                    intent.PutExtra(LoginActivityBase.IS_ACB_KEY, _IsACB);
                    // ClearTop finishes any activities above an existing EnterHostActivity in the
                    // task, so going back does not pile screens onto the stack.
                    intent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                };
            }

            TextView notYourServer = FindViewById<TextView>(Resource.Id.notYourServerText);
            if (!notYourServer.HasOnClickListeners)
            {
                notYourServer.Click += (sender, e) =>
                {
                    var intent = new Intent(this, typeof(LoginActivity));
                    intent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                };
            }

            Button samlButton = FindViewById<Button>(Resource.Id.samlLogin);
            if (!samlButton.HasOnClickListeners)
            {
                // A new GUID is made on every tap, so each SAML request carries its own
                // appRequestId. The "&" separator is joined directly onto the stored URL.
                samlButton.Click += (sender, e) =>
                    DoSamlLogin(_Host,_SAMLUrl + "&appRequestId=" + System.Guid.NewGuid().ToString(), true, PasswordField);
            }
        }

        public override void OnBackPressed()
        {
            // While the SAML web view is showing, Back returns from the identity provider with the
            // current email and the original extras instead of closing the activity.
            if (IsInSamlWebview)
            {
                var data = new Dictionary<string, string>
                { {LoginActivityBase.EMAIL_INTENT_KEY, EmailField.Text} };
                ReturnFromSamlIdp(data, _Extras);
            }
            else base.OnBackPressed();
        }

        protected override void EnableLogin() => FindViewById<Button>(Resource.Id.loginButton).Enabled = true;

    }
}
