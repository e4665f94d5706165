/*
 * Drives the app's sign-in screens on device folders against servers started by the tests. It
 * covers automatic and offline start, a refused password, business, on-premises and single sign-on
 * hosts, forgotten passwords, the walkthrough, logging out, and a session the server stops
 * accepting. A new DeviceProcess on the same phone folder sees what the app stored, and that is
 * how the tests check what survives a restart. The extra ServerProcess arguments start the server
 * in LDAP, SAML or older-version mode.
 */
using System.IO;
using Xunit;

namespace Quaratia.Tests
{
    public class SignInJobTests
    {
        [Fact]
        public void StartOpensLoginThenSignsInByItselfThenStaysOfflineWithoutTheServer()
        {
            using var server = new ServerProcess();
            var phone = Paths.NewFolder("phone");
            // The first start shows login; signing in and downloading leave both a stored session
            // and a local prototype in this folder.
            using (var device = new DeviceProcess(phone, server))
            {
                Assert.StartsWith("activity: LoginActivity", device.Start);
                Steps.SignIn(device);
                Steps.DownloadCheckout(device);
            }
            // On the same folder, the app signs in by itself and opens the listing.
            using (var device = new DeviceProcess(phone, server))
            {
                Assert.StartsWith("activity: ValdeRoActivity", device.Start);
                Assert.Contains("name TextView \"My Projects\"", device.Start);
            }
            // With the server stopped, the stored session still opens the main screen, but the
            // cloud list is empty and only the local tab shows the download.
            server.Stop();
            using (var device = new DeviceProcess(phone, server))
            {
                Assert.Contains("emptyMessage TextView \"There are no prototypes here.\"", device.Start);
                Assert.Contains("listView ListView rows=0", device.Start);
                Assert.Contains("localName TextView \"Checkout Flow\"", device.Send("click localTabButton"));
            }
        }

        [Fact]
        public void CloudSignInShowsTheServersRefusalThenTheWalkthrough()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            device.Send("type loginLayoutEmail ada@example.com");
            device.Send("type loginTextPassword wrong");
            // A wrong password brings the server's refusal in a dialog, which must be dismissed
            // before the next try.
            device.Send("click login_button");
            Assert.Contains("message=\"The email or password you entered is incorrect.\"", device.Screen());
            device.Send("dialog neutral");
            device.Send("type loginTextPassword lovelace");
            // The right password then leads to the walkthrough, the first screen after a first
            // sign-in.
            Assert.StartsWith("activity: WalkthroughActivity", device.Send("click login_button"));
        }

        [Fact]
        public void BusinessAndOnPremisesSignInUseTheHostsConfigurationAndVersion()
        {
            // One server in LDAP mode serves business sign-in, the other reports an older version;
            // the device is given no server and reaches both by host.
            using var ldap = new ServerProcess("--ldap", "true");
            using var old = new ServerProcess("--version", "1.0.0.170");
            using var device = new DeviceProcess(Paths.NewFolder("phone"));
            // Entering the LDAP host changes the form to the business title, hides
            // forgot-password, and shows an email field.
            var form = Steps.EnterHost(device, ldap.Host);
            Assert.Contains("titleText TextView \"SIGN IN TO QUARATIA CLOUD FOR BUSINESS\"", form);
            Assert.Contains("forgotPasswordText TextView [gone]", form);
            Assert.Contains("emailText EditText \"\" hint=\"Email\"", form);
            device.Send("type emailText ada@example.com");
            device.Send("type passwordText lovelace");
            device.Send("click loginButton");
            device.Send("click button_next");
            // After the walkthrough, the listing shows the business workspace.
            Assert.Contains("name TextView \"Design Team\"", device.WaitFor("activity: ValdeRoActivity"));
            device.Send("menu action_logout");
            device.Send("dialog positive");

            // After logout, the host screen suggests the host used before.
            var hostEntry = device.Send("click loginUseEnterpriseButton");
            Assert.Contains("hostTitleText TextView \"SIGN IN TO QUARATIA CLOUD ON-PREMISES\"", hostEntry);
            Assert.Contains($"suggestions=[{ldap.Host}]", hostEntry);
            device.Send("type hostText " + old.Host);
            device.Send("click continueButton");
            device.Send("type emailText ada@example.com");
            device.Send("type passwordText lovelace");
            device.Send("click loginButton");
            // The older server is turned down with an update message only after the credentials
            // are sent.
            Assert.Contains("needs an update before you can connect through this app.", device.Screen());
        }

        [Fact]
        public void SingleSignOnSignsInWithTheTokenAndReturnsWithItsError()
        {
            // In SAML mode, the cloud sign-in goes through with an email and no password.
            using var server = new ServerProcess("--saml", "true");
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            device.Send("type loginLayoutEmail sam@example.com");
            device.Send("click login_button");
            device.WaitFor("activity: WalkthroughActivity");
            device.Send("click button_next");
            device.Send("menu action_logout");
            device.Send("dialog positive");

            Steps.EnterHost(device, server.Host);
            Assert.Contains("title=\"Single sign-on\"", device.Send("click samlLogin"));
            // The navigate command plays the identity provider's return; this first user is turned
            // down, and the app goes back to the enterprise login with an error.
            device.Send("navigate ?idp=quaratia&user=ada@example.com");
            Assert.Contains("message=\"Unable to authenticate account through identity provider.", device.WaitFor("activity: EnterpriseLoginActivity"));
            device.Send("dialog neutral");
            device.Send("click samlLogin");
            // Retrying with the account that signed in by email finishes sign-in.
            device.Send("navigate ?idp=quaratia&user=sam@example.com");
            Assert.Contains("name TextView \"Design Team\"", device.WaitFor("activity: ValdeRoActivity"));
        }

        [Fact]
        public void ForgotPasswordShowsTheServersAnswerForCloudAndEnterprise()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            device.Send("type loginLayoutEmail ada@example.com");
            device.Send("click forgotPassword");
            device.Send("type forgotPasswordLayoutEmailX ada@example.com");
            device.Send("click resetButton");
            Assert.Contains("message=\"Instructions to reset your password were sent to ada@example.com.\"", device.Screen());
            device.Send("dialog neutral");
            device.Send("back");

            // The enterprise path uses the host's own reset screen, and an unknown email gets the
            // server's not-found message.
            Steps.EnterHost(device, server.Host);
            device.Send("type emailText nobody@example.com");
            Assert.Contains("forgotPasswordSub TextView \"Enter the email that is associated with your Quaratia Cloud for Business account\"", device.Send("click forgotPasswordText"));
            device.Send("click resetButton");
            Assert.Contains("message=\"We could not find an account with that email address.\"", device.Screen());
        }

        [Fact]
        public void WalkthroughHasFourPagesAndIsShownOnce()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            device.Send("type loginLayoutEmail ada@example.com");
            device.Send("type loginTextPassword lovelace");
            // The first sign-in opens the walkthrough on page 1 of 4; each swipe moves one page,
            // and the last page's button reads Get Started.
            Assert.Contains("pager ViewPager page=1/4", device.Send("click login_button"));
            device.Send("swipe pager 1");
            device.Send("swipe pager 2");
            var last = device.Send("swipe pager 3");
            Assert.Contains("page=4/4", last);
            Assert.Contains("button_next TextView \"Get Started\"", last);
            Assert.StartsWith("activity: ValdeRoActivity", device.Send("click button_next"));

            // Signing in again with the same account skips the walkthrough and opens the listing.
            device.Send("menu action_logout");
            device.Send("dialog positive");
            device.Send("type loginLayoutEmail ada@example.com");
            device.Send("type loginTextPassword lovelace");
            Assert.StartsWith("activity: ValdeRoActivity", device.Send("click login_button"));
        }

        [Fact]
        public void LogOutAsksFirstThenForgetsTheAccount()
        {
            using var server = new ServerProcess();
            var phone = Paths.NewFolder("phone");
            using (var device = new DeviceProcess(phone, server))
            {
                Steps.SignIn(device);
                device.Send("menu action_logout");
                Assert.Contains("message=\"Are you sure you want to log out?\"", device.Screen());
                Assert.StartsWith("activity: LoginActivity", device.Send("dialog positive"));
            }
            // A new start on the same folder opens login, so logging out cleared the stored
            // session.
            using (var device = new DeviceProcess(phone, server))
            {
                Assert.StartsWith("activity: LoginActivity", device.Start);
            }
        }

        [Fact]
        public void ARejectedSessionLogsOutWithTheMessage()
        {
            using var server = new ServerProcess();
            var phone = Paths.NewFolder("phone");
            using (var device = new DeviceProcess(phone, server))
            {
                Steps.SignIn(device);
            }
            // Changing the password in the server's users file makes the stored session fail on
            // the next start.
            var users = Path.Combine(server.DataDir, "users.json");
            File.WriteAllText(users, File.ReadAllText(users).Replace("\"lovelace\"", "\"changed\""));
            using (var device = new DeviceProcess(phone, server))
            {
                var screen = device.WaitFor("activity: LoginActivity");
                // The toast may show on the start screen or while waiting, so both texts are
                // searched.
                Assert.Contains("toast: \"Your session has ended. Please sign in again.\"", device.Start + screen);
            }
        }
    }
}
