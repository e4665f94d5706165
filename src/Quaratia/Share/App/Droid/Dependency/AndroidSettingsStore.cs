/*
 * Keeps the app's settings and login data on Android. Plain settings, the recent-server list, the
 * last session kind and the tour flag live in the default shared preferences, while credentials go
 * to Xamarin.Auth's SecureStorageAccountStore under one service id. SaveCredentials writes the
 * account and then calls SaveServer, which updates the recent list, maps the server to its
 * username and records whether the session was cloud or enterprise. DeleteAccountInfo removes the
 * stored account and resets the last session to none. Each preference write here ends with a
 * synchronous Commit.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Preferences;
using Android.Speech.Tts;
using GalreRo;
using GalreRo.Dependency;
using GalreRo.Model;
using GalreRo.Service;
using GalreRo.Utils;
using Xamarin.Auth;

[assembly: Xamarin.Forms.Dependency(typeof(Quaratia.Share.App.Droid.Dependency.AndroidSettingsStore))]

namespace Quaratia.Share.App.Droid.Dependency
{
    /// <summary>
    /// The assembly attribute above registers this class with the Xamarin.Forms DependencyService,
    /// so shared code that asks for ISettingsStore gets this class.
    /// </summary>
    internal class AndroidSettingsStore : Java.Lang.Object, ISettingsStore
    {
        public const string PREFS_NAME = "ValdeRo_Prefs_File";

        /// <summary>
        /// These numbers are stored under LAST_SESSION, and GetLastSession casts them straight to
        /// SessionType, so each one is read back as the enum member with the same number.
        /// </summary>
        private const int NONE = 0;
        private const int CLOUD = 1;
        private const int ENTERPRISE = 2;

        /// <summary>
        /// A read of a missing key gives "" rather than null. A write commits at once, so the next
        /// read sees the new value.
        /// </summary>
        public string this[string key]
        {
            get
            {
                var prefs = PreferenceManager.GetDefaultSharedPreferences(Xamarin.Forms.Forms.Context);
                return prefs.GetString(key, "");
            }
            set
            {
                var prefs = PreferenceManager.GetDefaultSharedPreferences(Xamarin.Forms.Forms.Context);
                var editor = prefs.Edit();
                editor.PutString(key, value);
                editor.Commit();
            }
        }

        /// <summary>
        /// A non-empty server other than the public one counts as enterprise. It moves to the front
        /// of the recent list, capped at five. Example: with [A,B,C,D,E], saving C gives
        /// [C,A,B,D,E], and saving F gives [F,A,B,C,D,E], which then drops E. An empty or public
        /// server only sets the session to CLOUD. clearSession stores NONE in either branch. A null
        /// server throws from Any().
        /// </summary>
        public void SaveServer(string server, string username, bool clearSession = false)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Xamarin.Forms.Forms.Context);
            var editor = prefs.Edit();
            if (server.Any() && server != RequestBuilder.SHARE_QUARATIA_COM)
            {
                // The stored set is copied into a list so it can be reordered. A missing key
                // starts the list empty.
                var previous = prefs.GetStringSet(AxConstants.SERVER_LIST_KEY, new System.Collections.Generic.List<string>()).ToList();
                if (previous.Contains(server))
                {
                    previous.Remove(server);
                    previous.Insert(0, server);
                }
                else
                {
                    previous.Insert(0, server);
                    if (previous.Count > 5)
                    {
                        var removePrev = previous.Last();
                        // Each server name is also a preference key that holds its username, so
                        // evicting a server removes that username entry too.
                        editor.Remove(removePrev);
                        previous.Remove(removePrev);
                    }
                }

                // GetUsernameForServer reads this entry back by the same server key.
                editor.PutString(server, username);
                editor.PutStringSet(AxConstants.SERVER_LIST_KEY, previous);
                editor.PutInt(AxConstants.LAST_SESSION, clearSession ? NONE : ENTERPRISE);
            }
            else
            {
                editor.PutInt(AxConstants.LAST_SESSION, clearSession ? NONE : CLOUD);
            }

            editor.Commit();
        }

        [System.Obsolete("Deprecated. Use SaveCredentials(Credentials credentials, Guid userId) instead")]
        public async Task SaveCredentials(string username, string password, string server,
            System.Guid userId, string authToken, string encryptedPassword)
        {
            var credentials = new Credentials(username, password, server, encryptedPassword, authToken);
            await SaveCredentials(credentials, userId);
        }

        /// <summary>
        /// The password, server and user id are always added to the account. A null
        /// EncryptedPassword becomes "" through the concatenation. The auth token is added only
        /// when it is non-empty, so GetCredentials returns null for it otherwise. After the secure
        /// save, SaveServer runs with clearSession false, which marks a live session.
        /// </summary>
        public async Task SaveCredentials(Credentials credentials, System.Guid userId)
        {
            var account = new Account()
            {
                Username = credentials.Username
            };
            account.Properties.Add(AxConstants.ACCOUNT_PWD_KEY, credentials.Password);
            account.Properties.Add(AxConstants.ACCOUNT_SERVER_KEY, credentials.Server);
            account.Properties.Add(AxConstants.ACCOUNT_USERID_KEY, userId.ToString());
            account.Properties.Add(AxConstants.ACCOUNT_ENCRYPTED_KEY, credentials.EncryptedPassword + "");

            if (credentials.AuthToken != null && credentials.AuthToken != "")
            {
                account.Properties.Add(AxConstants.ACCOUNT_AUTHTOKEN_KEY, credentials.AuthToken);
            }
            await SecureStorageAccountStore.SaveAsync(account, AxConstants.ACCOUNT_SERVER_ID);

            SaveServer(credentials.Server, credentials.Username);
        }

        public async Task<Credentials> GetCredentials()
        {
            var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(AxConstants.ACCOUNT_SERVER_ID);
            var account = accounts.FirstOrDefault();
            // With no stored account, the username, password and server are null, the encrypted
            // password is "" and the token is null. The optional keys are checked with ContainsKey
            // before they are read.
            return new Credentials(account?.Username, account?.Properties[AxConstants.ACCOUNT_PWD_KEY], account?.Properties[AxConstants.ACCOUNT_SERVER_KEY], account != null && account.Properties.ContainsKey(AxConstants.ACCOUNT_ENCRYPTED_KEY) ? account.Properties[AxConstants.ACCOUNT_ENCRYPTED_KEY] : "",
                account != null && account.Properties.ContainsKey(AxConstants.ACCOUNT_AUTHTOKEN_KEY) ? account.Properties[AxConstants.ACCOUNT_AUTHTOKEN_KEY] : null);
        }

        /// <summary>
        /// Unlike GetCredentials, this leaves the encrypted password and the token null. With no
        /// account it returns all-null credentials and Guid.Empty.
        /// </summary>
        public async Task<System.Tuple<Credentials, System.Guid>> GetCredentialsWithUserId()
        {
            var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(AxConstants.ACCOUNT_SERVER_ID);
            var account = accounts.FirstOrDefault();
            var credentials = new Credentials(null, null, null, null, null);
            var userId = System.Guid.Empty;

            if (account != null)
            {
                credentials = new Credentials(account.Username, account.Properties[AxConstants.ACCOUNT_PWD_KEY],
                    account.Properties[AxConstants.ACCOUNT_SERVER_KEY], null, null);
                var userIdStr = account.Properties[AxConstants.ACCOUNT_USERID_KEY];

                // An empty id becomes Guid.Empty. Text that is not a GUID makes Guid.Parse throw.
                userId = string.IsNullOrEmpty(userIdStr) ? System.Guid.Empty : System.Guid.Parse(userIdStr);
            }
            return new System.Tuple<Credentials, System.Guid>(credentials, userId);
        }

        /// <summary>
        /// Only the first account under the service id is removed. The recent-server list and the
        /// per-server usernames stay. The session kind is reset to NONE whether or not an account
        /// was found.
        /// </summary>
        public async Task DeleteAccountInfo()
        {
            var context = Xamarin.Forms.Forms.Context;
            var settings = PreferenceManager.GetDefaultSharedPreferences(context);
            var lastSession = settings.GetInt(AxConstants.LAST_SESSION, NONE);
            var accounts = await SecureStorageAccountStore.FindAccountsForServiceAsync(AxConstants.ACCOUNT_SERVER_ID);
            var account = accounts.FirstOrDefault();
            if (account != null)
            {
                await SecureStorageAccountStore.RemoveAsync(account, AxConstants.ACCOUNT_SERVER_ID);
            }
            var editor = settings.Edit();
            editor.PutInt(AxConstants.LAST_SESSION, NONE);
            editor.Commit();
        }

        public string GetUsernameForServer(string server)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Xamarin.Forms.Forms.Context);
            return prefs.GetString(server, "");
        }

        public bool ShouldShowHelp()
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Xamarin.Forms.Forms.Context);
            // The preference stores the inverse, "skip tour", and defaults to false, so help shows
            // until SetShouldShowHelp(false) is called.
            return !prefs.GetBoolean(AxConstants.SHOULD_SKIP_TOUR, false);
        }

        public void SetShouldShowHelp(bool show)
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Xamarin.Forms.Forms.Context);
            var editor = prefs.Edit();
            editor.PutBoolean(AxConstants.SHOULD_SKIP_TOUR, !show);
            editor.Commit();
        }

        public SessionType GetLastSession()
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Xamarin.Forms.Forms.Context);
            // A missing key reads as NONE.
            return (SessionType)prefs.GetInt(AxConstants.LAST_SESSION, NONE);
        }

        public string[] GetServerList()
        {
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Xamarin.Forms.Forms.Context);
            // Returns an empty array when no server has been saved.
            return prefs.GetStringSet(AxConstants.SERVER_LIST_KEY, new System.Collections.Generic.List<string>()).ToArray();
        }

        public void OnInit(OperationResult status)
        {
        }
    }
}
