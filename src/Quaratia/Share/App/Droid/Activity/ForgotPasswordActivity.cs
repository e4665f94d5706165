/*
 * Shows a portrait password-reset screen that takes an email, a host and a server display name
 * from the saved state or the starting intent, and prefills the email field. The reset button
 * sends the typed email and the host to ValdeRo.ForgotPassword. It then shows the outcome in an OK
 * dialog: a required-email prompt, the server's reply, or a connection failure. The dialog's
 * button also hides the keyboard. OnSaveInstanceState writes the same three keys that OnCreate
 * reads, so a recreated screen gets its values back from the bundle instead of the intent.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Resources.CustomDrawable;
using Quaratia.Share.App.Droid.Utilities;
using Microsoft.AppCenter.Crashes;
using System;
using System.Linq;

namespace Quaratia.Share.App.Droid.Activity
{
    [Activity(Label = "ForgotPasswordActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ForgotPasswordActivity : global::Android.App.Activity
    {
        /// <summary>
        /// Email typed on the login screen. InitLayout uses it once to prefill the email field.
        /// </summary>
        private string _CurrentEmailInput;
        /// <summary>
        /// Host passed to ForgotPassword. It stays empty when no HOST_KEY extra arrives, and
        /// LoginActivity's forgot-password intent sends none.
        /// </summary>
        private string _Host = "";
        /// <summary>
        /// Server display name used in the subtitle and in the connection-failure message. It stays
        /// null when no extra supplies it.
        /// </summary>
        private string _ServerTypeName;

        protected override void OnCreate(Bundle bundle)
        {
            // A saved bundle takes precedence over the intent. After recreation it holds what
            // OnSaveInstanceState wrote, including text the user edited, rather than the values
            // first passed in.
            var extras = bundle ?? Intent.Extras;

            // Window features must be requested before any content is set, so this comes ahead of
            // SetContentView.
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ForgotPasswordLayout);
            // Keeps the keyboard closed when the screen opens, even though the email field can
            // take focus.
            Window.SetSoftInputMode(SoftInput.StateHidden);

            // get the email entered in EmailEntryActivity
            if (extras != null)
            {
                // Each key is read only if present, so a missing key leaves that field at its
                // initial value.
                if (extras.ContainsKey(LoginActivityBase.EMAIL_INTENT_KEY)) _CurrentEmailInput = extras.GetString(LoginActivityBase.EMAIL_INTENT_KEY);

                if (extras.ContainsKey(LoginActivityBase.HOST_KEY)) _Host = extras.GetString(LoginActivityBase.HOST_KEY);

                if (extras.ContainsKey(LoginActivityBase.SERVER_TYPE_NAME_KEY)) _ServerTypeName = extras.GetString(LoginActivityBase.SERVER_TYPE_NAME_KEY);
            }

            // Runs after the extras are read, because the layout setup uses the email and the
            // server name.
            InitLayout();
        }

        private void InitLayout()
        {
            var background = FindViewById<RelativeLayout>(Resource.Id.forgotPasswordLayout);
            background.Background = new BackgroundDrawable(this, false);

            // logo
            var logo = FindViewById<ImageView>(Resource.Id.forgotPasswordLogo);
            // Positions the logo from the screen height and gives the back-button view its bottom
            // margin. For example, a height of 2000 pixels gives a 180-pixel logo top margin.
            LoginActivityBase.UpdateLogoLocation(this.Resources.DisplayMetrics.HeightPixels, logo, FindViewById<TextView>(Resource.Id.forgotPasswordBackButton));

            // subtitle
            var subTitle = FindViewById<TextView>(Resource.Id.forgotPasswordSub);
            //Set the email entered to the email field on forgot password
            subTitle.Text = "Enter the email that is associated with your " + _ServerTypeName + " account";

            //Back to email entry
            var emailField = FindViewById<EditText>(Resource.Id.forgotPasswordLayoutEmailX);

            //If user entered email, populate forgot password's email field with their input
            if (_CurrentEmailInput.Any())
                emailField.SetText(_CurrentEmailInput, TextView.BufferType.Editable);

            // The keyboard's action key on the email field clicks the reset button, so submitting
            // from the keyboard takes the same path as a tap.
            emailField.EditorAction += (sender, args) =>
            {
                FindViewById<Button>(Resource.Id.resetButton)?.CallOnClick();
            };

            // init buttons
            InitResetButton();

            // back button
            BackToLoginView();

            // logo/subtitle focus change listener
            subTitle.LayoutChange += (sender, e) =>
            {
                // Hides the logo when the subtitle's top comes within 20 pixels of the logo's
                // bottom. For example, Top 300 and Bottom 290 give 10, so the logo becomes
                // invisible.
                logo.Visibility = subTitle.Top - logo.Bottom >= 20 ? ViewStates.Visible : ViewStates.Invisible;
            };
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            var emailEntry = FindViewById<EditText>(Resource.Id.forgotPasswordLayoutEmailX);
            // Saves the current text, the host and the server name under the keys OnCreate reads,
            // so a rotated or recreated screen keeps what was typed and where it goes.
            outState.PutString(LoginActivityBase.EMAIL_INTENT_KEY, emailEntry.Text);
            outState.PutString(LoginActivityBase.HOST_KEY, _Host);
            outState.PutString(LoginActivityBase.SERVER_TYPE_NAME_KEY, _ServerTypeName);
        }

        private void BackToLoginView()
        {
            var backButton = FindViewById<TextView>(Resource.Id.forgotPasswordBackButton);

            // The HasOnClickListeners check keeps a repeated call from stacking a second back
            // handler.
            if (!backButton.HasOnClickListeners)
                backButton.Click += (sender, e) =>
                {
                    OnBackPressed();
                };
        }

        private void InitResetButton()
        {
            var resetButton = FindViewById<Button>(Resource.Id.resetButton);
            // The handler is async void, so the outer try sends any exception from building or
            // showing the dialog to Crashes instead of letting it escape.
            resetButton.Click += async (sender, e) =>
            {
                try
                {
                    var emailVal = FindViewById<EditText>(Resource.Id.forgotPasswordLayoutEmailX).Text;

                    var builder = AndroidController.GetAlertBuilder(this);
                    builder.SetTitle(Resources.GetString(Resource.String.reset_password));
                    // The handler is empty here; the dismiss behaviour is attached to the button
                    // after Show below.
                    builder.SetNeutralButton("OK", delegate
                    {
                    });

                    // An empty email skips the server call and only shows the required-email
                    // message.
                    if (string.IsNullOrEmpty(emailVal))
                    {
                        builder.SetMessage(Resources.GetString(Resource.String.email_required_message));
                    }
                    else
                    {
                        string message;
                        try
                        {
                            var result = await ValdeRo.ForgotPassword(emailVal, _Host);
                            // On success, the message is the success text followed by the email
                            // and a period. Otherwise the server's own message is shown unchanged.
                            message = result.success ? Resources.GetString(Resource.String.forgot_password_success_message) + " " + emailVal + "." : result.message;
                        }
                        catch (Exception)
                        {
                            // Any thrown exception, for example no network, becomes a generic
                            // message naming the server type.
                            message = "Could not connect to " + _ServerTypeName + ".";
                        }

                        builder.SetMessage(message);
                    }

                    var dialog = builder.Create();
                    dialog.Show();
                    // GetButton only returns the button once the dialog is shown, so the click
                    // handler is attached after Show.
                    dialog.GetButton((int)DialogButtonType.Neutral).Click += (senderInner, args) =>
                    {
                        dialog.Dismiss();

                        // hide soft input
                        var focused = CurrentFocus;
                        // Without a focused view there is no window token to hide the keyboard
                        // from, so this step is skipped.
                        if (focused != null)
                        {
                            focused.ClearFocus();
                            (GetSystemService(InputMethodService) as InputMethodManager)?.HideSoftInputFromWindow(focused.WindowToken, HideSoftInputFlags.None);
                        }
                    };
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            };
        }
    }
}
