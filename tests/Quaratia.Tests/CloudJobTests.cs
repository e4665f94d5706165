/*
 * End-to-end tests of the app's cloud screens: each test starts its own server and device
 * processes, signs in, and drives the device with text commands such as "item listView 0" or
 * "click view". The text each command returns, or the whole screen, is searched for expected
 * lines. InOrder checks that listed names appear in sequence. Some tests edit the server's data
 * file or stop the server partway through to see how the app refreshes or recovers. Row indexes in
 * the commands depend on the order of the server's data, so reordering that data changes which row
 * each index opens.
 */
using System.IO;
using Xunit;

namespace Quaratia.Tests
{
    public class CloudJobTests
    {
        /// <summary>
        /// Checks each neighbouring pair: the first occurrence of texts[i-1] must exist and come
        /// before the first occurrence of texts[i]. For example, ("a","b","c") compares a with b,
        /// then b with c. A missing later text gives IndexOf -1, so that pair fails. With fewer
        /// than two texts, nothing is checked.
        /// </summary>
        private static void InOrder(string screen, params string[] texts)
        {
            for (var i = 1; i < texts.Length; i++)
            {
                Assert.True(screen.IndexOf(texts[i - 1]) >= 0 && screen.IndexOf(texts[i - 1]) < screen.IndexOf(texts[i]), $"{texts[i - 1]} before {texts[i]} in\n{screen}");
            }
        }

        [Fact]
        public void CloudListOpensLevelsGoesBackAndRefreshes()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            InOrder(Steps.SignIn(device), "\"All Prototypes\"", "\"My Projects\"", "\"Design Team\"");
            device.Send("item listView 0");
            var projects = device.Screen();
            // The "My Projects" level must list the folders "Empty Folder" and "Client Work"
            // before the prototypes.
            Assert.Contains("activity: ValdeRoActivity [up]", projects);
            InOrder(projects, "\"My Projects\"", "\"Empty Folder\"", "\"Client Work\"", "\"Pricing Page\"", "\"Checkout Flow\"");
            Assert.DoesNotContain("Broken Upload", projects);

            // Goes two levels down: row 1 is "Client Work", and its row 0 leads to a list showing
            // "Old Landing Page". Back returns to "Client Work", and the home menu returns to "My
            // Projects".
            device.Send("item listView 1");
            Assert.Contains("name TextView \"Old Landing Page\"", device.Send("item listView 0"));
            Assert.Contains("action_bar_title TextView \"Client Work\"", device.Send("back"));
            Assert.Contains("action_bar_title TextView \"My Projects\"", device.Send("menu home"));

            // The server rereads workspaces.json on every request, so this rename shows up on the
            // next refresh without restarting the server.
            var workspaces = Path.Combine(server.DataDir, "workspaces.json");
            File.WriteAllText(workspaces, File.ReadAllText(workspaces).Replace("\"Pricing Page\"", "\"Pricing Page v2\""));
            Assert.Contains("name TextView \"Pricing Page v2\"", device.Send("refresh viewDocumentationRefresher"));
            // Row 0 is still "Empty Folder", whose level shows the empty-list message.
            Assert.Contains("emptyMessage TextView \"There are no prototypes here.\"", device.Send("item listView 0"));
        }

        [Fact]
        public void PrototypeCardSavesTheSwitchViewsOpensInTheBrowserAndDownloads()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            Steps.SignIn(device);
            device.Send("item listView 0");
            // The card addressed as settingsMenuIcon#2 belongs to "Checkout Flow" in this data.
            var card = device.Send("click settingsMenuIcon#2");
            Assert.Contains("itemName TextView \"Checkout Flow\"", card);
            Assert.Contains("viewSystemHeader Switch \"Show status bar\" [on]", card);
            // The switch is turned off, the card is closed and then reopened, so the [off] state
            // must come from what the app saved rather than from the card that was open.
            device.Send("check viewSystemHeader off");
            device.Send("back");
            Assert.Contains("viewSystemHeader Switch \"Show status bar\" [off]", device.Send("click settingsMenuIcon#2"));

            // The check stops after "/s/" because the session token that follows is random on each
            // run.
            Assert.Contains($"browser: {server.Url}/s/", device.Send("click view"));
            Assert.Contains("/CHK4P2/home.html?p=home title=\"Home\"", device.Send("click prototypeSettings"));
            device.Send("back");
            device.Send("click settingsMenuIcon#2");
            // The download finishes in the background, so the test waits for "progress=120" before
            // leaving the card.
            device.Send("click download");
            device.WaitFor("progress=120");
            // Reopening the same card from the cloud tab must now label its button "Downloaded".
            device.Send("click cloudTabButton");
            device.Send("item listView 0");
            Assert.Contains("download Button \"Downloaded\"", device.Send("click settingsMenuIcon#2"));
            device.Send("back");
            // Inside row 1 ("Client Work"), the card opened from the first settings icon must hide
            // its download button entirely.
            device.Send("item listView 1");
            Assert.Contains("download Button [gone]", device.Send("click settingsMenuIcon"));
        }

        [Fact]
        public void PrototypeViewerLoadsPagesTheSitemapAndTheHistory()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            Steps.SignIn(device);
            device.Send("item listView 0");
            // Row 3 follows the order checked in the first test (two folders, then "Pricing Page",
            // then "Checkout Flow"), so it opens CHK4P2 on home.html.
            Assert.Contains("/CHK4P2/home.html?p=home title=\"Home\"", device.Send("item listView 3"));
            // The sitemap lists pages in order. With no history yet, its Back button is disabled.
            var sitemap = device.Send("tap webview 3");
            InOrder(sitemap, "\"Home\"", "\"Checkout\"", "\"Cart\"", "\"Payment\"");
            Assert.Contains("prototype_dialog_back Button \"Back\" [disabled]", sitemap);
            // Sitemap row 2 is "Cart", after "Home" and "Checkout". Choosing it loads cart.html,
            // while p stays at the root page, home.
            Assert.Contains("/CHK4P2/cart.html?p=home title=\"Cart\"", device.Send("item recyclerview 2"));
            // After navigating to payment.html the history runs home, cart, payment. The dialog's
            // back therefore lands on Cart, and forward from there returns to Payment.
            device.Send("navigate payment.html");
            device.Send("tap webview 3");
            Assert.Contains("title=\"Cart\"", device.Send("click prototype_dialog_back"));
            device.Send("tap webview 3");
            Assert.Contains("title=\"Payment\"", device.Send("click prototype_dialog_forward"));
            // Page menu calls to ShareApp's PrototypeMenuButtonClick: "refresh" must produce a
            // reload script, and "exit" must return to the list activity.
            Assert.Contains("script: javascript:window.location.reload( true )", device.Send("js ShareApp PrototypeMenuButtonClick refresh"));
            Assert.StartsWith("activity: ValdeRoActivity", device.Send("js ShareApp PrototypeMenuButtonClick exit"));

            // This prototype's folder has start.html, so the server redirects there rather than to
            // the root page's own file. Tapping it must raise no dialog, which is checked on both
            // the tap's output and the full screen.
            var rp9 = device.Send("item listView 2");
            Assert.Contains("/PRC5RP/start.html?p=overview title=\"Team Dashboard\"", rp9);
            Assert.DoesNotContain("dialog:", device.Send("tap webview 3") + device.Screen());
            device.Send("back");
            device.Send("item listView 1");
            // A prototype inside row 1 also opens on start.html, with p empty, as the server
            // builds it when the requested root is empty.
            Assert.Contains("/SRV3EX/start.html?p= title=\"Field Survey\"", device.Send("item listView 1"));
            Assert.StartsWith("activity: ValdeRoActivity", device.Send("back"));
        }

        [Fact]
        public void WithoutTheServerOpeningFailsAndARefreshGoesOffline()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            Steps.SignIn(device);
            device.Send("item listView 0");
            // The listing was loaded before the server stopped, so only opening the prototype
            // fails. The error arrives later, so the test waits for a dialog line rather than
            // reading the click's output.
            server.Stop();
            device.Send("item listView 3");
            Assert.Contains("message=\"This prototype could not be loaded. Please try again.\"", device.WaitFor("dialog:"));
            Assert.StartsWith("activity: ValdeRoActivity", device.Send("dialog neutral"));

            // A refresh with no server must switch to the downloaded-prototypes view and show the
            // connection toast.
            var offline = device.Send("refresh viewDocumentationRefresher");
            Assert.Contains("action_bar_title TextView \"Downloaded Prototypes\"", offline);
            Assert.Contains("toast: \"Could not connect to Quaratia Cloud. Please try again or contact support@vendor.example\"", offline);
        }

        [Fact]
        public void FileUploadHandsTheChosenFileToThePage()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            Steps.SignIn(device);
            device.Send("item listView 0");
            device.Send("item listView 3");
            device.Send("navigate cart.html");
            // The chooser waits for an activity result. An ok result carrying an address passes
            // that address to the page's file input.
            Assert.Contains("chooser: \"Choose an action\" waiting for a result", device.Send("filechooser"));
            Assert.Contains("file input: content://media/receipt.jpg", device.Send("result ok content://media/receipt.jpg"));
            // A second chooser that is canceled must leave the input empty, shown as (none),
            // instead of keeping the earlier address.
            device.Send("filechooser");
            Assert.Contains("file input: (none)", device.Send("result canceled"));
        }
    }
}
