/*
 * A WebViewClient for SAML login that checks each navigation. A URL containing the SAML error
 * marker ends the login with an error. A URL containing the auth-token key has its token and user
 * id read from the query and passed, with the stored login data, to ValdeRo.SetCookie, which leads
 * to a successful login or a connection error. Any other URL loads as usual.
 * SetCredentialsForWebview must run before navigation, because the checks read the fields it sets,
 * _Activity above all.
 */
using Android.Content;
using Android.Webkit;
using Android.Widget;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using GalreRo.Utils;

namespace Quaratia.Share.App.Droid.Utilities
{
    public class SamlWebViewClient : WebViewClient
    {
        private const string TOKEN_QUERY_KEY = "authToken";
        private const string USER_ID_KEY = "userId";
        private const string SAML_ERROR = "samlerror";
        private string _AuthToken;
        private string _Email;
        private string _Password;
        private string _UserId;
        private string _Server;
        private string _SamlUrl;
        private TextView _PasswordTV;
        private bool _AutoLogin;
        private Activity.LoginActivityBase _Activity;

        public void SetCredentialsForWebview(string authToken, string email, string password, TextView passwordTV, 
            string userId, string server, bool autoLogin, Activity.LoginActivityBase activity, string samlUrl)
        {
            _AuthToken = authToken;
            _Email = email;
            _Password = password;
            _PasswordTV = passwordTV;
            _UserId = userId;
            _Server = server;
            _AutoLogin = autoLogin;
            _Activity = activity;
            _SamlUrl = samlUrl;
        }

        /// <summary>
        /// Both overloads go through the same check, one for the request-based callback and one for
        /// the older string-based callback. Returning true stops the WebView from loading the URL.
        /// </summary>
        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            var url = request.Url.ToString();
            if (CheckForAuthToken(url))
            {
                return true;
            }
            else
            {
                return base.ShouldOverrideUrlLoading(view, request);
            }


        }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {

            if (CheckForAuthToken(url))
            {
                return true;
            }
            else
            {
                return base.ShouldOverrideUrlLoading(view, url);
            }

        }

        private bool CheckForAuthToken(string url)
        {
            // A substring test on the whole URL, checked before the token, so an error URL that
            // also holds a token still ends in an error.
            if (url.Contains(SAML_ERROR))
            {
                SamlAuthError(AxConstants.SAML_LOGIN_ERROR);
                return true;
            }

            if (url.Contains(TOKEN_QUERY_KEY))
            {
                var uri = new Uri(url);
                Dictionary<string, string> queryParams = GalreRo.Service.HttpUtility.GetQueryParams(uri.Query);
                // The token field changes only when the query has this exact key. Otherwise the
                // value from SetCredentialsForWebview is used.
                if (queryParams.ContainsKey(TOKEN_QUERY_KEY))
                {
                    _AuthToken = queryParams[TOKEN_QUERY_KEY];
                }
                // A user id from the query only fills an empty one, so an id passed in beforehand
                // wins.
                if ((string.IsNullOrEmpty(_UserId)) && (queryParams.ContainsKey(USER_ID_KEY)))
                {
                    _UserId = queryParams[USER_ID_KEY];
                }

                Task<bool> setAuthTokenTask = GalreRo.Service.ValdeRo.SetCookie(_AuthToken, _Email, _Password, _UserId, _Server, _AutoLogin, true, "");
                // The override returns its decision at once; the login goes on when the cookie call
                // finishes, back on the UI thread, which is never blocked waiting for it.
                _Activity.RunOnUiThread(async () =>
                {
                    if (await setAuthTokenTask)
                    {
                        _Activity.DoSuccessfulLogin(_PasswordTV);
                    }
                    else
                    {
                        SamlAuthError(AxConstants.CONNECTION_MESSAGE);
                    }
                });
                return true;
            }
            return false;
        }

        private void SamlAuthError(string message)
        {
            // When offline, the main activity is opened in local mode without reconnecting, and
            // the login screen slides out instead of showing the error.
            if (GalreRo.Service.ValdeRo.IsOffline)
            {
                var intent = new Intent(_Activity, typeof(Activity.ValdeRoActivity));
                intent.PutExtra(Activity.ValdeRoActivity.STARTUP_AS_LOCAL_KEY, true);
                intent.PutExtra(Activity.AxActivity.RECONNECT_VALDERO_KEY, false);
                _Activity.StartActivity(intent);
                _Activity.OverridePendingTransition(Resource.Animation.hold, Resource.Animation.slide_out_right);
                return;
            }
            // The message is set on the login activity before OnBackPressed, so it is in place
            // when the back handling runs.
            _Activity.SamlAuthError = message;
            _Activity.OnBackPressed();
        }
    }
}
