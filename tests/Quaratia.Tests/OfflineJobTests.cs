/*
 * Runs the app on device folders against servers started by the tests to check offline use. A
 * download unpacks the prototype into the phone folder, the local list opens it from those files
 * and deletes it, and a download that fails after the server stops shows an error and adds no row.
 * Html builds the folder where unpacked prototypes land.
 */
using System.IO;
using Xunit;

namespace Quaratia.Tests
{
    public class OfflineJobTests
    {
        /// <summary>
        /// Folder names used only to build expected paths: the first sits under the phone folder,
        /// and the second is the prototype's own folder and the stem of its settings file.
        /// </summary>
        private const string ADA_FOLDER = "0f3c1a8e5b2d4c6f9a712d8e4b6c1a01";
        private const string CHECKOUT_FOLDER = "33333333cccc4ccc8ccc000000000001";

        private static string Html(string phone) => Path.Combine(phone, ADA_FOLDER, "html");

        [Fact]
        public void DownloadUnpacksZipFromTheCloudAndTarGzFromAnOlderServer()
        {
            using var cloud = new ServerProcess();
            var phone = Paths.NewFolder("phone");
            using (var device = new DeviceProcess(phone, cloud))
            {
                Steps.SignIn(device);
                var row = Steps.DownloadCheckout(device);
                Assert.Contains("localName TextView \"Checkout Flow\"", row);
                Assert.True(File.Exists(Path.Combine(Html(phone), CHECKOUT_FOLDER, "cart.html")));
                Assert.True(File.Exists(Path.Combine(Html(phone), CHECKOUT_FOLDER + ".local.json")));
            }

            // A separate server started with an older version, used with a new phone folder,
            // repeats the download; the pages must land in the same layout.
            using var old = new ServerProcess("--version", "1.0.0.175");
            var other = Paths.NewFolder("phone");
            using (var device = new DeviceProcess(other))
            {
                // This phone signs in by entering the server's host instead of using Steps.SignIn,
                // then clicks past the walkthrough before it downloads.
                Steps.EnterHost(device, old.Host);
                device.Send("type emailText ada@example.com");
                device.Send("type passwordText lovelace");
                device.Send("click loginButton");
                device.Send("click button_next");
                device.WaitFor("activity: ValdeRoActivity");
                Assert.Contains("localName TextView \"Checkout Flow\"", Steps.DownloadCheckout(device));
                Assert.True(File.Exists(Path.Combine(Html(other), CHECKOUT_FOLDER, "payment.html")));
            }
        }

        [Fact]
        public void LocalListOpensThePrototypeFromItsFilesAndDeletesIt()
        {
            using var server = new ServerProcess();
            var phone = Paths.NewFolder("phone");
            using var device = new DeviceProcess(phone, server);
            Steps.SignIn(device);
            Steps.DownloadCheckout(device);
            // Opening the first local row loads the home page through a file address inside the
            // phone folder.
            var local = device.Send("item listView 0");
            Assert.Contains($"url=file://{Html(phone)}/{CHECKOUT_FOLDER}/home.html title=\"Home\"", local);
            // The sitemap shown after the tap lists Payment, and choosing its row 3 opens that
            // page.
            Assert.Contains("sitemap_row_text TextView \"Payment\"", device.Send("tap webview 3"));
            Assert.Contains("title=\"Payment\"", device.Send("item recyclerview 3"));
            // Two backs return to the local list before its settings menu is opened.
            device.Send("back");
            device.Send("back");

            device.Send("click localSettingsMenuIcon");
            // In the local settings the download button deletes the prototype, which removes both
            // its row and its folder.
            var deleted = device.Send("click download");
            Assert.Contains("listView ListView rows=0", deleted);
            Assert.False(Directory.Exists(Path.Combine(Html(phone), CHECKOUT_FOLDER)));
        }

        [Fact]
        public void AFailedDownloadLeavesNoRowAndSaysSo()
        {
            using var server = new ServerProcess();
            using var device = new DeviceProcess(Paths.NewFolder("phone"), server);
            Steps.SignIn(device);
            device.Send("item listView 0");
            device.Send("click settingsMenuIcon#2");
            // Stopping the server after the settings are open makes the download request fail.
            server.Stop();
            device.Send("click download");
            var screen = device.WaitFor("dialog:");
            Assert.Contains("dialog: title=\"Download Failed\" message=\"The prototype could not be downloaded.", screen);
            // The failed download must leave no row in the list behind the dialog.
            Assert.Contains("listView ListView rows=0", screen);
        }
    }
}
