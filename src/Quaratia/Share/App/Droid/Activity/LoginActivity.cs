/*
 * Runs the consumer login screen on top of LoginActivityBase. It supplies the field ids and the
 * login button, prefills the email from saved state or the intent, and wires the keyboard flow
 * from email to password to login. Login is then handed to DoLogin against
 * RequestBuilder.SHARE_QUARATIA_COM. Footer buttons open the forgot-password screen with the typed
 * email, open the signup page in a browser, or go to EnterHostActivity with IS_ACB_KEY set true or
 * false. While the SAML web view is shown, back rebuilds this screen with the typed email instead
 * of leaving.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using GalreRo.Service;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace Quaratia.Share.App.Droid.Activity
{
    [Activity(Label = "LoginActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginActivity : LoginActivityBase
    {
        private Button _LoginButton;

        /// <summary>
        /// Reports this screen to the base class as the non-enterprise login.
        /// </summary>
        protected override bool IsEnterprise => false;

        /// <summary>
        /// Looked up once and cached on first use.
        /// </summary>
        protected override Button LoginButton => _LoginButton ?? (_LoginButton = FindViewById<Button>(Resource.Id.login_button));
        protected override int EmailFieldId => Resource.Id.loginLayoutEmail;
        protected override int PasswordFieldId => Resource.Id.loginTextPassword;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // AdjustResize lets the layout shrink when the keyboard opens, and StateHidden keeps
            // the keyboard closed on entry.
            Window.SetSoftInputMode(SoftInput.AdjustResize | SoftInput.StateHidden);

            // handle extras given to the login activity
            var extras = bundle ?? Intent.Extras;
            // Drops any cached field references so the base class looks them up again from the
            // layout set below rather than holding views from an earlier layout.
            EmailField = null;
            PasswordField = null;

            // View objects
            SetContentView(Resource.Layout.ConsumerLoginLayout);
            SetBackground(Resource.Id.loginLayout);
            var email = FindViewById<EditText>(Resource.Id.loginLayoutEmail);
            var password = FindViewById<EditText>(Resource.Id.loginTextPassword);
            
            // email save-state
            if (extras != null)
            {
                // The email is prefilled from whichever bundle was chosen, and the key is then
                // removed from that bundle.
                if (extras.ContainsKey(EMAIL_INTENT_KEY))
                {
                    email.SetText(extras.GetString(EMAIL_INTENT_KEY), TextView.BufferType.Editable);
                    extras.Remove(EMAIL_INTENT_KEY);
                }
            }
            
            // email input actions
            DoLoginController(email, password);
            // The footer handlers are added only if absent, so a repeated call does not stack
            // duplicates.
            FooterButtonController();
        }

        /// <summary>
        /// Inside the SAML web view, back does not leave the activity. It restarts this screen
        /// through ReturnFromSamlIdp, carrying the typed email.
        /// </summary>
        public override void OnBackPressed()
        {
            // saml: revert back
            if (IsInSamlWebview)
            {
                // EmailField was cached by HandleSAML before the content view changed, so this
                // reads the login form's email, not a view in the web-view layout.
                var items = new Dictionary<string, string>
                {
                    { EMAIL_INTENT_KEY, EmailField.Text }
                };

                ReturnFromSamlIdp(items);

                return;
            }

            base.OnBackPressed();
        }

        private void DoLoginController(TextView email, TextView password)
        {
            // this logic has been extracted to the login activity base class so it can be shared between the normal
            // login and the ACB enterprise login
            try
            {
                var loginButton = FindViewById<Button>(Resource.Id.login_button);

                // The action key on the email field moves focus to the password field instead of
                // submitting.
                email.EditorAction += (sender, e) =>
                {
                    password.RequestFocus();
                };

                password.EditorAction += (sender, e) =>
                {
                    // The action key on the password field goes through the shared handler, which
                    // disables the button and then clicks it.
                    HandleEditorAction_Login(Resource.Id.login_button, e);
                };

                loginButton.Click += async (sender, e) =>
                {
                    // Sends the typed email and the password view to DoLogin against the fixed
                    // server with no auth token. DoLogin clears or keeps the password text
                    // depending on the outcome.
                    await DoLogin(email.Text, password, RequestBuilder.SHARE_QUARATIA_COM, null);
                };
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Called by the base class after a failed login to undo the disabling done by
        /// HandleEditorAction_Login.
        /// </summary>
        protected override void EnableLogin()
        {
            var loginButton = FindViewById<Button>(Resource.Id.login_button);
            loginButton.Enabled = true;
        }

        private void FooterButtonController()
        {
            var forgotPasswordButton = FindViewById<TextView>(Resource.Id.forgotPassword);
            if (!forgotPasswordButton.HasOnClickListeners)
                forgotPasswordButton.Click += (sender, e) =>
                {
                    try
                    {
                        var emailEntry = FindViewById<EditText>(Resource.Id.loginLayoutEmail);
                        var forgotPassIntent = new Android.Content.Intent(this, typeof(ForgotPasswordActivity));
                        forgotPassIntent.PutExtra(EMAIL_INTENT_KEY, emailEntry.Text);
                        // The fixed name appears in ForgotPasswordActivity's subtitle and failure
                        // message. No host is sent, so that screen's host stays empty.
                        forgotPassIntent.PutExtra(SERVER_TYPE_NAME_KEY, "Quaratia Cloud");
                        StartActivity(forgotPassIntent);
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                };

            var createAccountButton = FindViewById<TextView>(Resource.Id.createAccount);
            if (!createAccountButton.HasOnClickListeners)
                createAccountButton.Click += async (sender, e) =>
                {
                    await Launcher.OpenAsync("https://portal.example/app/signup");
                };

            // direct to the host-entry screen
            var useCloudButton = FindViewById<Button>(Resource.Id.loginUseCloudButton);
            if (!useCloudButton.HasOnClickListeners)
                useCloudButton.Click += (s, e) =>
                {
                    var hostIntent = new Android.Content.Intent(this, typeof(EnterHostActivity));
                    // ClearTop finishes any activities above an existing EnterHostActivity in the
                    // task instead of stacking another copy on top.
                    hostIntent.SetFlags(Android.Content.ActivityFlags.ClearTop);
                    // The cloud button sends true here, and the enterprise button below sends
                    // false. Otherwise the two intents are the same.
                    hostIntent.PutExtra(IS_ACB_KEY, true);
                    StartActivity(hostIntent);
                };

            // direct to the host-entry screen
            var useEnterpriseButton = FindViewById<Button>(Resource.Id.loginUseEnterpriseButton);
            if (!useEnterpriseButton.HasOnClickListeners)
                useEnterpriseButton.Click += (s, e) =>
                {
                    var hostIntent = new Android.Content.Intent(this, typeof(EnterHostActivity));
                    hostIntent.SetFlags(Android.Content.ActivityFlags.ClearTop);
                    hostIntent.PutExtra(IS_ACB_KEY, false);
                    StartActivity(hostIntent);
                };
        }
    }
}
