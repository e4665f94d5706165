/*
 * Holds the login logic shared by the login screens. Subclasses supply the field ids, the login
 * button and EnableLogin, and the base class finds and caches the fields lazily. DoLogin calls
 * ValdeRo.DoLogin and branches three ways. A SAML URL swaps the content to a web view through
 * HandleSAML. Success goes through DoSuccessfulLogin to the walkthrough or to ValdeRoActivity.
 * Failure opens ValdeRoActivity in local mode when offline, otherwise shows an alert, and then
 * re-enables login. ReturnFromSamlIdp leaves the web view by clearing web cookies and restarting
 * the same activity type, carrying extras and any SamlAuthError, which OnStart shows.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using GalreRo.Dependency;
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Resources.CustomDrawable;
using Quaratia.Share.App.Droid.Utilities;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Android.Content.ActivityFlags;
using static Quaratia.Share.App.Droid.Utilities.AndroidController;

namespace Quaratia.Share.App.Droid.Activity
{
    public abstract class LoginActivityBase : AxActivity
    {
        /// <summary>
        /// Keys for intent extras and saved state. ForgotPasswordActivity reads EMAIL_INTENT_KEY,
        /// HOST_KEY and SERVER_TYPE_NAME_KEY under these same names.
        /// </summary>
        public const string EMAIL_INTENT_KEY = "email_key";
        public const string SAML_ERROR_KEY = "saml_error_key";

        public const string IS_ACB_KEY = "is_acb";
        public const string SAML_URL_KEY = "saml_url";
        public const string HOST_KEY = "host";
        public const string SERVER_TYPE_NAME_KEY = "server_type_name";
        public const string LDAP_ENABLED_KEY = "ldap_enabled";
        /// <summary>
        /// ReturnFromSamlIdp forwards this under SAML_ERROR_KEY when it is non-empty, so the
        /// restarted screen can show it.
        /// </summary>
        public string SamlAuthError;

        /// <summary>
        /// True from HandleSAML until ReturnFromSamlIdp. LoginActivity's back handling checks it.
        /// </summary>
        protected bool IsInSamlWebview;
        protected Android.Webkit.WebView SamlWebview;
        /// <summary>
        /// Fraction of screen height used as the logo's top margin. For example, 2000 pixels times
        /// 0.09 gives 180.
        /// </summary>
        public const float LOGO_MARGIN_TOP_RATIO = .09f;

        private EditText _EmailField;
        private EditText _PasswordField;

        /// <summary>
        /// Passing false makes AxActivity start ValdeRo without auto-login and skip its
        /// expired-cookie restart.
        /// </summary>
        protected override bool AutoLogin => false;

        protected abstract bool IsEnterprise { get; }
        protected abstract int EmailFieldId { get; }
        protected abstract int PasswordFieldId { get; }
        protected abstract Button LoginButton { get; }
        protected EditText EmailField
        {
            // The field is found on first read. Setting it to null forces a fresh lookup after the
            // layout changes.
            get => _EmailField ?? (_EmailField = FindViewById<EditText>(EmailFieldId));
            set => _EmailField = value;
        }

        protected EditText PasswordField
        {
            get => _PasswordField ?? (_PasswordField = FindViewById<EditText>(PasswordFieldId));
            set => _PasswordField = value;
        }

        protected abstract void EnableLogin();
        
        protected void SetBackground(int backgroundId)
        {
            var background = FindViewById<RelativeLayout>(backgroundId);
            background.Background = new BackgroundDrawable(this, false);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // check Saml Error
            var extras = Intent.Extras;
            if (extras != null)
            {
                // SamlAuthError arrives here through the intent that ReturnFromSamlIdp builds.
                if (extras.ContainsKey(SAML_ERROR_KEY))
                {
                    ShowLoginAlert(extras.GetString(SAML_ERROR_KEY), Resources.GetString(Resource.String.saml_login_error));
                    // Shown once: a later start of this screen does not repeat it.
                    Intent.RemoveExtra(SAML_ERROR_KEY);
                }
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            //Save email user entered so that they do not have to reenter it if they wish to come back
            outState.PutString(EMAIL_INTENT_KEY, EmailField.Text ?? "");
        }

        protected async Task DoLogin(string email, TextView password, string server, string authToken, bool autoLogin = false,
            string encryptedPassword = "")
        {
            // The dialog is dismissed on every path below, including the SAML branch, which returns
            // early.
            var progressDialog = ProgressDialog.Show(this, "Please wait...", "Logging in...", true);
            // The password is read from the view's current text, so the caller passes the view
            // rather than a string.
            var result = await ValdeRo.DoLogin(email, password.Text, server, autoLogin, authToken, encryptedPassword);
            // Hides the keyboard before any dialog, web view or next activity appears.
            HideSoftInput(HideSoftInputFlags.ImplicitOnly);

            // SamlUrl not null => handle SAML SSO
            if (result.SamlUrl != null)
            {
                // Passes the email and the returned user id on to the SAML web view client.
                HandleSAML(server, result.SamlUrl, autoLogin, password, email, result.UserId);
                progressDialog.Dismiss();
                return;
            }

            // No Saml => log in
            if (result.Success)
            {
                DoSuccessfulLogin(password);
            }
            else
            {
                //Failed to login, show the offline share on the server
                if (autoLogin)
                    password.Text = "";

                // When offline, the user is taken to ValdeRoActivity in local mode instead of
                // being shown an error.
                if (ValdeRo.IsOffline)
                {
                    var valdeRoIntent = new Intent(this, typeof(ValdeRoActivity));
                    valdeRoIntent.PutExtra(ValdeRoActivity.STARTUP_AS_LOCAL_KEY, true);
                    valdeRoIntent.PutExtra(RECONNECT_VALDERO_KEY, false);
                    StartActivity(valdeRoIntent);
                    this.OverridePendingTransition(Resource.Animation.animate_enter, Resource.Animation.animate_leave);
                }
                else
                {
                    // need to show message before resetting the button
                    ShowLoginAlert(result.Message, Resources.GetString(Resource.String.saml_login_error));
                }

                // re-enable login
                EnableLogin();
            }

            progressDialog.Dismiss();
        }

        /// <summary>
        /// Used when the SAML URL is already known. The server is set after the web view starts
        /// loading, and the dialog closes right away because HandleSAML only begins the load.
        /// </summary>
        protected void DoSamlLogin(string host, string samlUrl, bool autoLogin, TextView passwordField)
        {
            var progressDialog = ProgressDialog.Show(this, "Please wait...", "Logging in...", true);

            HandleSAML(host, samlUrl, autoLogin, passwordField);
            RequestBuilder.Server = host;

            progressDialog.Dismiss();
        }

        protected void HandleSAML(string host, string samlUrl, bool autoLogin, TextView passwordField,
            string email = "", string userId = "")
        {
            HideSoftInput(HideSoftInputFlags.None);
            // Caches the email field before SetContentView replaces the layout, so EmailField
            // still returns the login form's field while the web view is shown.
            if (_EmailField == null)
                _EmailField = FindViewById<EditText>(EmailFieldId);

            SetContentView(Resource.Layout.SamlWebviewLayout);
            // Set only after the layout swap, so OnBackPressed knows to go through
            // ReturnFromSamlIdp.
            IsInSamlWebview = true;
            SamlWebview = FindViewById<Android.Webkit.WebView>(Resource.Id.samlWebview);
            SamlWebview.Settings.JavaScriptEnabled = true;

            // Both known subclasses call OnBackPressed; any other subclass does nothing on these
            // buttons.
            EventHandler handleBackPressed = (sender, e) =>
            {
                if (this is LoginActivity)
                {
                    OnBackPressed();
                    return;
                }

                if (this is EnterpriseLoginActivity)
                {
                    OnBackPressed();
                }
            };

            var backButton = FindViewById<ImageView>(Resource.Id.backToLoginButton);

            // If the button ID is used to bind a handler multiple times, this prevents
            // multiple calls to the OnBackPressed method, which causes the activity
            // restart to happen twice - not a huge deal, but this avoids this issue.
            backButton.SetOnClickListener(listener: null);
            backButton.Click += handleBackPressed;

            // just to be safe, explicitly set it to be white, too
            backButton.SetColorFilter(Android.Graphics.Color.White);

            // This is done to prevent multiple events handlers from being bound to one button
            var otherBackButton = FindViewById<TextView>(Resource.Id.backToLoginText);
            otherBackButton.SetOnClickListener(listener: null);
            otherBackButton.Click += handleBackPressed;

            var samlWebViewClient = new Quaratia.Share.App.Droid.Utilities.SamlWebViewClient();
            // The client is given the email, the current password text, the password view, the
            // user id, the host, the auto-login flag, this activity and the SAML URL.
            samlWebViewClient.SetCredentialsForWebview(null, email, passwordField.Text, passwordField, userId, host,
                autoLogin, this, samlUrl);
            SamlWebview.SetWebViewClient(samlWebViewClient);
            SamlWebview.LoadUrl(samlUrl);
        }

        public void DoSuccessfulLogin(TextView password)
        {
            // Clears the password so it is not left on screen.
            password.Text = "";
            LogOut.LogoutAlreadyPerformed = false;

            // if first time starting, go to walkthrough
            if (Xamarin.Forms.DependencyService.Get<ISettingsStore>().ShouldShowHelp())
            {
                var walkthroughIntent = new Intent(this, typeof(WalkthroughActivity));
                // NoHistory keeps the walkthrough out of the back stack.
                walkthroughIntent.SetFlags(NoHistory);
                walkthroughIntent.PutExtra(WalkthroughActivity.FIRST_TIME, true);
                StartActivity(walkthroughIntent);
                OverridePendingTransition(Resource.Animation.animate_enter, Resource.Animation.animate_leave);
                // On a first run the walkthrough is shown instead of ValdeRoActivity.
                return;
            }

            //Create the intent to go to the normal ValdeRo Activity
            var valdeRoIntent = new Intent(this, typeof(ValdeRoActivity));
            
            valdeRoIntent.PutExtra(LoginActivityBase.RECONNECT_VALDERO_KEY, false);
            
            StartActivity(valdeRoIntent);
            OverridePendingTransition(Resource.Animation.animate_enter, Resource.Animation.animate_leave);
        }

        /// <summary>
        /// The neutral button gets a click handler after Show, because GetButton returns the button
        /// only once the dialog is shown.
        /// </summary>
        public void ShowLoginAlert(string message, string title)
        {
            var builder = GetAlertBuilder(this);
            builder.SetNeutralButton("OK", delegate
            {
            });
            builder.SetTitle(title);
            builder.SetMessage(message);

            var dialog = builder.Create();
            dialog.Show();
            dialog.GetButton((int)DialogButtonType.Neutral).Click += (s, args) =>
            {
                dialog.Dismiss();
            };
        }

        protected async Task DoAutoLogin(TextView email, TextView password, AutoCompleteTextView serverView = null)
        {
            var savedCredentials = await Xamarin.Forms.DependencyService.Get<ISettingsStore>().GetCredentials();

            email.Text = savedCredentials.Username ?? "";
            password.Text = savedCredentials.Password ?? "";
            if (serverView != null)
                serverView.Text = savedCredentials.Server;

            // Logs in only when both username and password were saved. Otherwise the fields are
            // just filled and the user submits manually.
            if (!string.IsNullOrEmpty(savedCredentials.Username) && !string.IsNullOrEmpty(savedCredentials.Password))
            {
                await DoLogin(savedCredentials.Username, password, savedCredentials.Server,
                    savedCredentials.AuthToken, true, savedCredentials.EncryptedPassword);
            }
        }

        protected void HideSoftInput(HideSoftInputFlags flag)
        {
            var view = CurrentFocus;
            if (view != null)
                (GetSystemService("input_method") as InputMethodManager)?.HideSoftInputFromWindow(view.WindowToken, flag);
        }

        /// <summary>
        /// For a 2000-pixel screen, this gives the logo a 180-pixel top margin and passes 120 as
        /// the content view's bottom margin. The -1 arguments are the sides left out of each call.
        /// </summary>
        public static void UpdateLogoLocation(int screenHeightPixels, ImageView logo, View contentView)
        {
            // update the logo's top margin and the parent element's top margin (which affects where the
            // top edge of the content exists), and the parent element's bottom margin
            UpdateViewMargins(view: logo,
                top: (int)(screenHeightPixels * LOGO_MARGIN_TOP_RATIO),
                left: -1,
                bottom: -1,
                right: -1);
            UpdateViewMargins(contentView,
                top: -1,
                bottom: (int)(screenHeightPixels * .06),
                left: -1,
                right: -1,
                setOnlyIfLess: true);
        }

        protected void BottomView_LayoutChanged(object sender, View.LayoutChangeEventArgs e)
        {
            //Hide the logo when the keyboard appears
            var scrollView = (ScrollView)sender;
            var logo = FindViewById<ImageView>(Resource.Id.loginLogo);
            // A gap under 20 pixels between the scroll view's top and the logo's bottom hides the
            // logo. For example, 310 minus 300 gives 10, so the logo is hidden.
            if (scrollView.Top - logo.Bottom < 20)
            {
                logo.Visibility = ViewStates.Invisible;
            }
            else
                logo.Visibility = ViewStates.Visible;
        }

        /**
         * Separated from the login controller's logic so it can be shared between the normal login
         * and the enterprise login
         */
        protected void HandleEditorAction_Login(int loginButtonId, TextView.EditorActionEventArgs e)
        {
            var loginButton = FindViewById<Button>(loginButtonId);
            // Handled stays false unless the action is taken here, so other editor actions keep
            // their default behaviour.
            e.Handled = false;
            // A disabled button means a login is already running, so the key press is ignored.
            if (!loginButton.Enabled)
                return;

            // ImeNull covers the Enter key, which reports no specific IME action.
            if (e.ActionId == ImeAction.Send || e.ActionId == ImeAction.ImeNull)
            {
                e.Handled = true;

                try
                {
                    // this fails to hide on some phones, which does not stop the login
                    HideSoftInput(HideSoftInputFlags.ImplicitOnly);
                }
                catch (Exception)
                {
                    loginButton.Enabled = true;
                }

                // Disabling before the click stops a second submit. EnableLogin turns the button
                // back on after a failure.
                loginButton.Enabled = false;
                loginButton.CallOnClick();
            }
        }

        protected void ReturnFromSamlIdp(Dictionary<string, string> extrasDict = null, Bundle extras = null)
        {
            HideSoftInput(HideSoftInputFlags.None);
            SamlWebview.StopLoading();
#pragma warning disable 618
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                CookieManager.Instance.RemoveAllCookies(null);
            }
            else
            {
                CookieManager.Instance.RemoveAllCookie();
            }
#pragma warning restore 618
            IsInSamlWebview = false;

            // put any extras (email)
            var intent = new Intent(this, GetType());
            intent.SetFlags(ClearTop);
            if (extras != null)
                intent.PutExtras(extras);

            if (extrasDict != null)
            {
                foreach (var item in extrasDict)
                    intent.PutExtra(item.Key, item.Value);
            }

            // The error is forwarded only when set, so OnStart shows the alert only after a failed
            // SAML attempt.
            if (!string.IsNullOrEmpty(SamlAuthError))
            {
                intent.PutExtra(SAML_ERROR_KEY, SamlAuthError);
            }

            StartActivity(intent);
        }
    }
}
