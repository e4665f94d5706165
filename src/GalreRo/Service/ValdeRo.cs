/*
 * Keeps the app's single HTTP session with the cloud or enterprise server: a shared HttpClient,
 * its cookie container, the login status and the signed-in user id, all static. StartUp builds the
 * client and, when stored credentials exist, runs DoLogin, which posts credentials or sends a
 * saved token cookie, checks the JSON reply and hands success to SetCookie to store the token, set
 * the user id and go Online. Any failure goes to HandleLoginException, which can still fall back
 * to Offline with the saved user. The browsing calls reuse CLIENT and RequestBuilder.Server, so
 * InitClient must have run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GalreRo.Dependency;
using GalreRo.Model;
using GalreRo.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Net.Http.Headers;
using Xamarin.Auth;


namespace GalreRo.Service
{
    public static class ValdeRo
    {
        /// <summary>
        /// Set by DoLogin: false for the default cloud, and for an enterprise server true only when
        /// its version is below USING_ZIP_VERSION.
        /// </summary>
        public static bool UseTarToDecompress = false;
        /// <summary>
        /// Null until StartUp runs; WaitForStartup awaits it.
        /// </summary>
        private static Task _StartupTask;


        public static Version CloudVersionWithNewSSOWorkflow => new Version("2.0.0.426");

        /// <summary>
        /// Online is set only by SetCookie, Offline by LogOut(true) and HandleLoginException,
        /// LoggedOut by the failed or logged-out paths; None remains until one of these runs.
        /// </summary>
        public enum Status
        {
            None = 0,
            Online = 2,
            Offline = 3,
            LoggedOut = 4
        }

        /// <summary>
        /// Becomes true as soon as StartUp is called, before its task finishes; callers that need
        /// the login result await WaitForStartup.
        /// </summary>
        public static bool Started = false;

        public static Status CurrentStatus = Status.None;

        public static bool IsOnline { get { return CurrentStatus == Status.Online; } }

        public static bool IsOffline { get { return CurrentStatus == Status.Offline; } }

        public static bool ShouldLogout { get { return CurrentStatus == Status.LoggedOut; } }

        /// <summary>
        /// Each call starts a new startup task and replaces the stored one, so WaitForStartup only
        /// waits for the latest.
        /// </summary>
        public static Task StartUp( bool tryLogin = true)
        {
            _StartupTask = StartupTask(tryLogin);
            Started = true;
            return _StartupTask;
        }

        /// <summary>
        /// Stays Guid.Empty until a login or an offline fallback stores a user; SetUserId also
        /// points LocalData at that user's paths.
        /// </summary>
        public static Guid UserId { get; private set; } = Guid.Empty;

        /// <summary>
        /// The handler, cookie container and client are replaced together by InitClient; COOKIES is
        /// the handler's container, so a utoken cookie added in DoLogin or SetCookie goes out with
        /// every CLIENT request to that server.
        /// </summary>
        public static HttpClientHandler CLIENT_HANDLER { get; private set; }

        public static CookieContainer COOKIES { get; private set; }

        public static HttpClient CLIENT { get; private set; }

        /// <summary>
        /// With tryLogin false only the client is built. An empty stored username or password ends
        /// as LoggedOut without any request; otherwise the stored password is already the hash,
        /// hence autoLogin: true.
        /// </summary>
        private static async Task StartupTask(bool tryLogin)
        {
            InitClient();

            if (!tryLogin)
                return;

            var creds = await DependencyService.Get<ISettingsStore>().GetCredentials();

            if (string.IsNullOrEmpty(creds.Username) || string.IsNullOrEmpty(creds.Password))
            {
                CurrentStatus = Status.LoggedOut;
            }
            else
            {
                await DoLogin(creds.Username, creds.Password, creds.Server, autoLogin: true, authToken: creds.AuthToken, encryptedPassword: creds.EncryptedPassword);
            }
        }

        /// <summary>
        /// Disposing and rebuilding drops every cookie of the previous session. AllowAutoRedirect
        /// is off so GetShortcutInfo can read the Location header of a 301 or 302 itself instead of
        /// following it.
        /// </summary>
        public static void InitClient()
        {
            CLIENT?.Dispose();
            CLIENT_HANDLER?.Dispose();
            COOKIES = new CookieContainer();
            CLIENT_HANDLER = new HttpClientHandler() { AllowAutoRedirect = false, CookieContainer = COOKIES };
            CLIENT = new HttpClient(CLIENT_HANDLER);
            CLIENT.Timeout = TimeSpan.FromSeconds(30);
            CLIENT.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("QuaratiaCloudMobileApp", VersionTracking.CurrentVersion));

            ServicePointManager.DnsRefreshTimeout = 2000;     // Default value is 120000 (2 mins). Set to 2 secs.
        }

        /// <summary>
        /// With keepLoginAsOffline only the status changes, keeping Server and UserId; otherwise a
        /// logout request is tried, its failure ignored, and Server reset to the default. Both
        /// paths end in InitClient, which clears the session cookies.
        /// </summary>
        public static async Task LogOut(bool keepLoginAsOffline=false)
        {
            if(keepLoginAsOffline)
            {
                CurrentStatus = Status.Offline;
            }
            else
            {
                try
                {
                    await PostGetRequestFallback("/user/logout");
                }
                catch
                {
                    //if logout failed locally, let's still "log out" and clear cookies and such, and let server handle failed logout
                }

                CurrentStatus = Status.LoggedOut;
                RequestBuilder.Server = "";
            }

            InitClient();
        }

        /// <summary>
        /// The id is stored even when empty, but LocalData paths are set and true returned only for
        /// a non-empty id; HandleLoginException relies on this result to decide on Offline.
        /// </summary>
        private static bool SetUserId(Guid userId)
        {
            UserId = userId;
            if (UserId != Guid.Empty)
            {
                LocalData.InitPaths(UserId);
                return true;
            }
            return false;
        }

        private static void ClearUserId()
        {
            UserId = Guid.Empty;
            LocalData.ClearPaths();
        }

        /// <summary>
        /// POSTs the form payload to Server plus url (RequestBuilder.Get adds a bare '?') with an
        /// Origin header of the server. SendAsync throws on transport errors such as timeouts, not
        /// on error status codes, so only those trigger the GET retry below.
        /// </summary>
        private static async Task<HttpResponseMessage> PostGetRequestFallback(string url, IEnumerable<KeyValuePair<string, string>> payload = null)
        {
            try
            {
                var post = new HttpRequestMessage
                {
                    RequestUri = new Uri(RequestBuilder.Get(url)),
                    Content = payload == null ? null : new FormUrlEncodedContent(payload),
                    Method = HttpMethod.Post
                };
                post.Headers.Add("Origin", RequestBuilder.Server);
                return await CLIENT.SendAsync(post);
            }
            catch when (payload == null)
            {
                // Only a request with no payload falls back to a GET, with an empty query: a
                // payload holds the login's credentials, which never go into a URL.
                var queryUrl = RequestBuilder.Get(url);

                var forms = new HttpRequestMessage()
                {
                    RequestUri = new Uri(queryUrl),
                    Method = HttpMethod.Get,
                };
                return await CLIENT.SendAsync(forms);
            }
        }

        /// <summary>
        /// Returns a LoginResult rather than throwing: any exception, including
        /// NoConnectionException, lands in the final catch, which lets HandleLoginException pick
        /// Offline or LoggedOut.
        /// </summary>
        public static async Task<LoginResult> DoLogin(string email, string password, string server, bool autoLogin, string authToken, string encryptedPassword)
        {
            string hashPass = null;
            if (encryptedPassword == null)
                encryptedPassword = "";
            try
            {
                // Clears the previous user first, so a failed attempt leaves no stale user id
                // unless HandleLoginException restores the saved one.
                ClearUserId();
                // Must come before the next two lines: it resets Protocol and Shortcut_Server, and
                // IsEnterprise, read just below, depends on it.
                RequestBuilder.Server = server;
                // On auto-login password already holds the stored hash, so it is not hashed twice;
                // on a manual login the clear text is hashed, and an enterprise server also gets
                // User.Encrypt of it.
                hashPass = autoLogin ? password : User.GetHashForClearPass(password ?? "");
                encryptedPassword = autoLogin ? encryptedPassword : (RequestBuilder.IsEnterprise ? User.Encrypt(password) : "");

                if (!AxNetworks.HaveConnection())
                    throw new NoConnectionException();

                bool samlLogin = false;
                string apiResult;
                string url = "/user/dologin";
                Dictionary<string, string> payload = new Dictionary<string, string>();
                // Token path: the saved utoken cookie authenticates the request to /user/auth with
                // an empty payload, and samlLogin makes SetCookie save the credentials again with
                // the token.
                if (autoLogin && !string.IsNullOrEmpty(authToken))
                {
                    Cookie c = new Cookie("utoken", authToken);
                    CLIENT_HANDLER.CookieContainer.Add(new Uri(server), c);
                    samlLogin = true;
                    url = "/user/auth";
                }
                else
                {
                    payload.Add("loginEmail", email);
                    payload.Add("loginPassword", hashPass);
                    payload.Add("altPassword", encryptedPassword);
                    payload.Add("staySignedIn", true.ToString());
                    payload.Add("accountService", true.ToString());
                    payload.Add("passwordBlank", string.IsNullOrEmpty(password) ? true.ToString() : false.ToString());
                    payload.Add("isAjax", true.ToString());
                }

                // payload is a dictionary even when empty on the token path, so a login request
                // never takes the GET retry.
                using (var response = await PostGetRequestFallback(url: url, payload: payload))
                {
                    // The server's cookies are stored through the handler's container.
                    apiResult = await response.Content.ReadAsStringAsync();
                }

                // A body that is not a JSON object, or one without a success key, throws here and
                // ends in the catch with the generic connection message.
                var json = (JObject)JsonConvert.DeserializeObject(apiResult);
                if (json["success"].ToObject<bool>())
                {
                    // An enterprise server must report serverVersion at or above
                    // SUPPORTED_ENTERPRISE_VERSION; a missing or older version fails the login,
                    // and a manual login still saves the server and email.
                    if (RequestBuilder.IsEnterprise)
                    {
                        
                        var serverVersion = json["serverVersion"]?.ToString();
                        Version server_version = string.IsNullOrEmpty(serverVersion) ? null : new Version(serverVersion);
                        if (
                            server_version == null ||
                            server_version < AxConstants.SUPPORTED_ENTERPRISE_VERSION
                           )
                        {
                            if (!autoLogin)
                                DependencyService.Get<ISettingsStore>().SaveServer(RequestBuilder.Server, email, true);
                            CurrentStatus = Status.LoggedOut;

                            return new LoginResult
                            {
                                Success = false,
                                Message = AxConstants.ENTERPRISE_NEEDS_UPGRADE
                            };
                        }
                        else
                        {
                            UseTarToDecompress = server_version < AxConstants.USING_ZIP_VERSION;
                        }
                    }
                    else
                    {
                        UseTarToDecompress = false;//Quaratia Cloud is using Zip file to decompress project files
                    }

                    // A SAML account does not finish here: on auto-login it fails and resets the
                    // server, while a manual login returns SamlUrl for the caller to open, leaving
                    // status unchanged and UserId empty.
                    if (json["message"].ToString() == "saml login")
                    {
                        if (autoLogin)
                        {
                            CurrentStatus = Status.LoggedOut;
                            RequestBuilder.Server = "";
                            return new LoginResult
                            {
                                Success = false,
                                Message = "Could not access your account. Please login again."
                            };
                        }
                        else
                        {
                            return new LoginResult
                            {
                                Success = true,
                                SamlUrl = json["redirecturl"]+ $"&user={WebUtility.UrlEncode(email)}&appRequestId={Guid.NewGuid().ToString()}",
                                UserId = json["userId"].ToString()
                            };
                        }
                        
                    }
                    // SetCookie receives the raw password and applies the same autoLogin hashing
                    // rule, so the stored hash matches hashPass.
                    if (await SetCookie(authToken: (string)json["authToken"], email: email, password: password, userId: (string)json["userId"], server: server, autoLogin: autoLogin, samlLogin: samlLogin, encryptedPassword: encryptedPassword))
                    {
                        return new LoginResult { Success = true };
                    }
                    else
                    {
                        return new LoginResult
                        {
                            Success = false,
                            Message = "Could not connect to Quaratia Cloud."
                        };
                    }
                }
                else
                {
                    // Server-side rejection: the server's own message is returned and the default
                    // server restored.
                    CurrentStatus = Status.LoggedOut;
                    RequestBuilder.Server = "";
                    return new LoginResult { Success = false, Message = (string)json["message"] };
                }
            }
            catch (Exception e)
            {
                await HandleLoginException(email, hashPass, server, autoLogin);
                return new LoginResult { Success = false, Message = "Could not connect to Quaratia Cloud." };
            }
        }

        /// <summary>
        /// Returns false instead of throwing: an invalid userId (Guid.Parse), a bad server URI or a
        /// storage failure all go through HandleLoginException.
        /// </summary>
        public static async Task<bool> SetCookie(string authToken, string email, string password, string userId, string server, bool autoLogin, bool samlLogin, string encryptedPassword)
        {
            string hashPass = autoLogin ? password : User.GetHashForClearPass(password ?? "");
            try
            {
                Cookie c = new Cookie("utoken", authToken);
                // The cookie is scoped to the given server URI, so it is sent only with requests
                // to that host.
                CLIENT_HANDLER.CookieContainer.Add(new Uri(server), c);

                AxAssert.Do(SetUserId(Guid.Parse(userId)), "Login successed but UserId was empty, db file paths wasn't set");

                // Credentials from a plain auto-login are already saved and are not written again.
                if (!autoLogin || samlLogin)
                {
                    var settingsStore = DependencyService.Get<ISettingsStore>();
                    // A token login stores authToken with an empty encrypted password; a password
                    // login stores the encrypted password and no token.
                    if (samlLogin)
                    {
                        var cred = new Credentials(username: email, password: hashPass, server: RequestBuilder.Server, authToken: authToken, encryptedPassword: "");
                        await settingsStore.SaveCredentials(cred, UserId);
                    }
                    else
                    {
                        var cred = new Credentials(username: email, password: hashPass, server: RequestBuilder.Server, authToken: null, encryptedPassword: encryptedPassword);
                        await settingsStore.SaveCredentials(cred, UserId);
                    }
                }

                // Online only after the cookie, user id and credentials are in place.
                CurrentStatus = Status.Online;
                LocalManager.Cleanup();
                return true;
            }
            catch (Exception e)
            {
                await HandleLoginException(email, hashPass, server, autoLogin);

                return false;
            }
        }


        /// <summary>
        /// Decides between Offline and LoggedOut after a failed login. Offline needs a saved
        /// non-empty user id and either autoLogin or a manual attempt whose email, server and
        /// password hash equal the saved ones; retrying the saved account with its correct password
        /// while offline gives Offline, a wrong password gives a different hash and LoggedOut.
        /// </summary>
        private static async Task HandleLoginException(string email, string hashPass, string server, bool autoLogin)
        {
            var settingsStore = DependencyService.Get<ISettingsStore>();
            var pair = await settingsStore.GetCredentialsWithUserId();
            var cred = pair.Item1;
            var userId = pair.Item2;

            if (autoLogin || ((cred.Username == email) && (cred.Server == server) && (hashPass == cred.Password)))
            {
                if (SetUserId(userId))
                {
                    RequestBuilder.Server = server;
                    CurrentStatus = Status.Offline;
                    return;
                }
            }
            RequestBuilder.Server = "";
            CurrentStatus = Status.LoggedOut;
        }


        /// <summary>
        /// Picks the endpoint from the ids: an empty filesystemId lists the user's workspaces, an
        /// empty folderId with a filesystem lists that filesystem's root, and otherwise the given
        /// folder; all three end in GetFolder.
        /// </summary>
        public static async Task<List<FileSystemEntry>> GetFolderContents(Guid folderId, Guid filesystemId)
        {
            ListingJs listing;
            if (!AxNetworks.HaveConnection())
                throw new NoConnectionException();
            if (filesystemId == Guid.Empty)
            {
                var resp = await GetJsResponse<ListingJs>(RequestBuilder.Get("/fs/GetUserWorkspaces", new[] { new QueryParam("isAjax", "true"), new QueryParam("skipEntryCount", "true") }));
                listing = resp.data;
            }
            else if(folderId==Guid.Empty)
            {
                var resp = await GetJsResponse<FilesystemRootListingJs>(RequestBuilder.Get("/fs/GetFilesystemRootFolderContents", new[] { new QueryParam("filesystemId", filesystemId.ToString()), new QueryParam("isAjax", "true") }));
                listing = resp.data.Listing;
            }
            else
            {
                var resp = await GetJsResponse<ListingJs>(RequestBuilder.Get("/fs/GetFolderContents", new[] { new QueryParam("folderId", folderId.ToString()), new QueryParam("isAjax", "true") }));
                listing = resp.data;
            }
            return GetFolder(listing);
        }

        /// <summary>
        /// Deserializes the body whatever the status code; success is not checked here, so callers
        /// read data directly.
        /// </summary>
        private static async Task<ResponseObject<T>> GetJsResponse<T>(string requestUrl)
        {
            using (var manageResponse = await CLIENT.GetAsync(requestUrl))
            {
                return JsonConvert.DeserializeObject<ResponseObject<T>>(await manageResponse.Content.ReadAsStringAsync());
            }
        }


        /// <summary>
        /// Returns at once if StartUp was never called; otherwise it rethrows any exception the
        /// startup task ended with.
        /// </summary>
        public static async Task WaitForStartup()
        {
            if (_StartupTask != null)
            {
                await _StartupTask;
            }
        }

        /// <summary>
        /// Builds one flat list: sorted workspaces first, then folders newest first, then usable
        /// shortcuts newest first.
        /// </summary>
        private static List<FileSystemEntry> GetFolder(ListingJs listing)
        {
            List<FileSystemEntry> returnEntries = new List<FileSystemEntry>();
            var workspaces = listing.Filesystems.Select(x => new FileSystemEntry { FilesystemId = x.FilesystemId, Name = x.DisplayName, LastModifiedOn = x.CreatedOn }).ToList();
            // "My Projects" sorts first, then workspaces with no creation date, then the newest.
            workspaces.Sort((x, y) =>
            {
                if (x.Name == "My Projects")
                    return -1;
                if (y.Name == "My Projects")
                    return 1;
                if (!x.LastModifiedOn.HasValue || !y.LastModifiedOn.HasValue)
                    return x.LastModifiedOn.HasValue.CompareTo(y.LastModifiedOn.HasValue);
                else

                    return DateTime.Compare(y.LastModifiedOn.Value, x.LastModifiedOn.Value);
            });
            returnEntries.AddRange(workspaces);
            // Folder entries carry no date, so their CreatedOn order is fixed here and not visible
            // later.
            returnEntries.AddRange(listing.Folders.OrderByDescending(x => x.CreatedOn).Select(x => new FileSystemEntry { FolderId = x.FolderId, Name = x.FolderName }).ToList());
            // Shortcut entries are sorted as a group after conversion, so the order depends on the
            // chosen LastModifiedOn, not on the server's order.
            returnEntries.AddRange(listing.Shortcuts.Where(x => x.TargetPrototypeId.HasValue && x.ShortcutState == "Ok").Select(x => new FileSystemEntry
            {
                Shortcut = x.Shortcut,
                Name = x.Name,
                TargetPrototypeId = x.TargetPrototypeId.Value,
                LastModifiedOn = (x.CreatedOn > x.TargetPrototypeGenerationTimestamp) ? x.CreatedOn : x.TargetPrototypeGenerationTimestamp,
                IsTeamProject = x.IsTeamProject,
                IsExpoProject = x.IsExpoProject,
                PrototypeUrl = x.PrototypeUrl,
                ResourceDirVersion = x.ResourceDirVersion ?? 0
            }).OrderByDescending(x => x.LastModifiedOn).ToList());
            return returnEntries;
        }

        /// <summary>
        /// Both branches rely on the redirect not being followed: the 301 or 302 Location header is
        /// the authenticated URL, and GetValues throws if that header is missing.
        /// </summary>
        public static async Task<ShortcutDisplayInfo> GetShortcutInfo(string shortcut, string prototypeUrl = "",bool isExpo=false)
        {
            if (!isExpo)
            {
                var contentResponse = await CLIENT.GetAsync(RequestBuilder.Get("/prototype/GetSitemap/" + shortcut));
                var json = await contentResponse.Content.ReadAsStringAsync();
                contentResponse.Dispose();
                var sitemap = JsonConvert.DeserializeObject<Sitemap>(json);
                // The first non-folder page of the sitemap becomes the root; with none, root is an
                // empty string.
                var firstPage = Sitemap.GetFirstNonFolderPage(sitemap.RootNodes);
                var rootPage = firstPage != null ? firstPage.Url : "";

                // For non-expo the url gets a trailing '/' and every ".html" in the root is
                // removed, so "page1.html" becomes "page1"; without prototypeUrl the shortcut URL
                // from RequestBuilder is used.
                var url = RequestBuilder.Get("/prototype/GetPrettyPrototypeUrl",
                    new QueryParam("url", (string.IsNullOrEmpty(prototypeUrl)?RequestBuilder.GetShortcutUrl(shortcut):prototypeUrl) + "/"),
                    new QueryParam("shortcutText", shortcut),
                    new QueryParam("root", rootPage.Contains(".html") ? rootPage.Replace(".html", "") : rootPage)
                );
                using (var response = await CLIENT.GetAsync(url))
                {
                    AxAssert.Do(response.StatusCode == HttpStatusCode.MovedPermanently || response.StatusCode == HttpStatusCode.Redirect);
                    return new ShortcutDisplayInfo
                    {
                        Shortcut = shortcut,
                        AuthenticatedUrl = response.Headers.GetValues("Location").First(),
                        Sitemap = sitemap
                    };
                }
            }
            else
            {
                // Expo prototypes skip the sitemap: no root, no trailing '/', and a null Sitemap
                // in the result.
                var url = RequestBuilder.Get("/prototype/GetPrototypeUrl",
                    new QueryParam("url", (string.IsNullOrEmpty(prototypeUrl) ? RequestBuilder.GetShortcutUrl(shortcut) : prototypeUrl)),
                    new QueryParam("shortcutText", shortcut)
                    
                );
                using (var response = await CLIENT.GetAsync(url))
                {
                    AxAssert.Do(response.StatusCode == HttpStatusCode.MovedPermanently || response.StatusCode == HttpStatusCode.Redirect);
                    return new ShortcutDisplayInfo
                    {
                        Shortcut = shortcut,
                        AuthenticatedUrl = response.Headers.GetValues("Location").First(),
                        Sitemap = null
                    };
                }
            }
            
        }

        public static async Task<string> GetShortcutZipUrl(string shortcut)
        {
            if (!AxNetworks.HaveConnection())
                throw new NoConnectionException();
            // The app's assembly build number is sent as appBuildNumber; the returned FileUrl is
            // the data of the JSON envelope.
            var url = RequestBuilder.Get("/prototype/GenerateZipFile/" + shortcut, new QueryParam("appBuildNumber", AxConstants.ASSEMBLY_VERSION.Build.ToString()));
            using (var response = await CLIENT.GetAsync(url))
            {
                var json = await response.Content.ReadAsStringAsync();
                var fileResponse = JsonConvert.DeserializeObject<ResponseObject<ZippedFileJs>>(json);
                return fileResponse.data.FileUrl;
            }
        }

        /// <summary>
        /// Because Server is static, any other request built while this one runs also targets the
        /// given server; the default "" means the cloud portal.
        /// </summary>
        public static async Task<ResponseObject> ForgotPassword(string email, string server = "")
        {
            // The server is changed only for this request and reset to the default afterwards,
            // also when the request throws.
            RequestBuilder.Server = server;
            var url = RequestBuilder.Get("/user/RPForgotPassword");
            MultipartFormDataContent form = new MultipartFormDataContent();
            // The email is sent as a UTF-8 multipart field named "email", and the reply is read as
            // a plain ResponseObject.
            form.Add(new StringContent(email, Encoding.UTF8), "email");
            try
            {
                using (var response = await CLIENT.PostAsync(url, form))
                {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ResponseObject>(json);
                }
            }
            finally
            {
                RequestBuilder.Server = "";
            }
        }

        public static async Task<ValdeRoConfigModel> GetConfig(string host)
        {
            using (var response = await CLIENT.GetAsync(host + "/user/getconfig"))
            {
                var json = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<ValdeRoConfigModel>(json);
            }
        }
    }
}
