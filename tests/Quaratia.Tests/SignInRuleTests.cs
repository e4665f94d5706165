/*
 * Drives ValdeRo.DoLogin inside the test process against a server program that ServerProcess
 * starts for each test, then checks the result fields, ValdeRo's static flags and what the
 * settings store kept. Each test calls Store first, so the client is initialised and the store
 * resolved before any sign-in. The last test uses only the store and checks how it orders and caps
 * saved servers.
 */
using System.Linq;
using GalreRo.Dependency;
using GalreRo.Service;
using Xamarin.Forms;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>ValdeRo.DoLogin's branches, in this process against the server replacement, with the app's settings store.</summary>
    public class SignInRuleTests
    {
        /// <summary>
        /// Initialises ValdeRo's client, then resolves the settings store through
        /// DependencyService; tests that ignore the returned store still call it for the
        /// initialisation.
        /// </summary>
        private static ISettingsStore Store()
        {
            ValdeRo.InitClient();
            return DependencyService.Get<ISettingsStore>();
        }

        /// <summary>
        /// Tests pass this hashed form where DoLogin's fourth argument is true, and the clear
        /// password where it is false.
        /// </summary>
        private static string Hash(string password) => User.GetHashForClearPass(password);

        [Fact]
        public void ARejectedPasswordLogsOutWithTheServersMessage()
        {
            Store();
            using var server = new ServerProcess();
            // The ADA account with a password the server rejects; the test expects a failure
            // carrying the server's own message and a logout request.
            var result = ValdeRo.DoLogin(Steps.ADA, "wrong", server.Url, false, null, "").Result;
            Assert.False(result.Success);
            Assert.Equal("The email or password you entered is incorrect.", result.Message);
            Assert.True(ValdeRo.ShouldLogout);
            // After the rejected sign-in, the request server must equal RequestBuilder's constant
            // and not keep the test server's address.
            Assert.Equal(RequestBuilder.SHARE_QUARATIA_COM, RequestBuilder.Server);
        }

        [Fact]
        public void ASingleSignOnAnswerIsFollowedOnlyWhenTheUserSignsIn()
        {
            Store();
            using var server = new ServerProcess();
            var manual = ValdeRo.DoLogin("sam@example.com", "", server.Url, false, null, "").Result;
            Assert.True(manual.Success);
            // An empty password with automatic sign-in off succeeds with a single sign-on address;
            // the email is URL-encoded, so @ becomes %40, and the value after appRequestId=
            // varies, hence StartsWith.
            Assert.StartsWith(server.Url + "/sso/login?idp=quaratia&user=sam%40example.com&appRequestId=", manual.SamlUrl);

            // The same account during automatic sign-in, given the hash of the empty password,
            // fails and asks the user to log in again.
            var auto = ValdeRo.DoLogin("sam@example.com", Hash(""), server.Url, true, null, "").Result;
            Assert.False(auto.Success);
            Assert.Equal("Could not access your account. Please login again.", auto.Message);
            Assert.True(ValdeRo.ShouldLogout);
        }

        [Fact]
        public void AnEnterpriseServerBelowTheSupportedVersionIsRefusedButRemembered()
        {
            var store = Store();
            using var old = new ServerProcess("--version", "1.0.0.171");
            var refused = ValdeRo.DoLogin(Steps.ADA, "lovelace", old.Host, false, null, "").Result;
            Assert.False(refused.Success);
            Assert.Equal("Sorry, your Quaratia Cloud Enterprise server needs an update before you can connect through this app.", refused.Message);
            Assert.Equal(old.Host, store.GetServerList().First());
            Assert.Equal(SessionType.None, store.GetLastSession());

            using var tar = new ServerProcess("--version", "1.0.0.176");
            Assert.True(ValdeRo.DoLogin(Steps.ADA, "lovelace", tar.Host, false, null, "").Result.Success);
            Assert.True(ValdeRo.UseTarToDecompress);
            Assert.Equal(SessionType.Enterprise, store.GetLastSession());
        }

        [Fact]
        public void WithoutTheServerOnlyTheSavedCredentialsGoOffline()
        {
            Store();
            using var server = new ServerProcess();
            Assert.True(ValdeRo.DoLogin(Steps.ADA, "lovelace", server.Url, false, null, "").Result.Success);
            // The online sign-in before the stop is what makes these credentials available for the
            // offline check.
            server.Stop();

            // With the server gone, DoLogin reports no success but sets IsOffline and restores a
            // fixed user id.
            Assert.False(ValdeRo.DoLogin(Steps.ADA, "lovelace", server.Url, false, null, "").Result.Success);
            Assert.True(ValdeRo.IsOffline);
            Assert.Equal("0f3c1a8e-5b2d-4c6f-9a71-2d8e4b6c1a01", ValdeRo.UserId.ToString());
            // A password different from the saved one leads to a logout instead of offline access,
            // while the hashed form with automatic sign-in goes offline again.
            ValdeRo.DoLogin(Steps.ADA, "guessed", server.Url, false, null, "").Wait();
            Assert.True(ValdeRo.ShouldLogout);
            ValdeRo.DoLogin(Steps.ADA, Hash("lovelace"), server.Url, true, null, "").Wait();
            Assert.True(ValdeRo.IsOffline);
        }

        [Fact]
        public void SavedServersAreMostRecentFirstAndAtMostFive()
        {
            var store = Store();
            // Seven saves, the last repeating share3: after six saves share1 has fallen off,
            // leaving 6,5,4,3,2, and saving 3 again moves it to the front with no duplicate.
            foreach (var n in new[] { 1, 2, 3, 4, 5, 6, 3 })
            {
                store.SaveServer($"https://share{n}.example", "ada@example.com");
            }
            // The prefix filter leaves out hosts saved by earlier tests, because every test in
            // this process shares one store.
            var servers = store.GetServerList().Where(s => s.StartsWith("https://share")).ToArray();
            Assert.Equal(new[] { "https://share3.example", "https://share6.example", "https://share5.example", "https://share4.example", "https://share2.example" }, servers);
            // Once share1 drops off the list, its stored username also reads back as an empty
            // string.
            Assert.Equal("", store.GetUsernameForServer("https://share1.example"));
            Assert.Equal(SessionType.Enterprise, store.GetLastSession());
        }
    }
}
