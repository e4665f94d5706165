/*
 * Tests LocalManager.Unzip and DeletePrototype on one-entry archives that the tests build
 * themselves, in both zip and tar.gz form. The constructor signs in to a server that Dispose
 * stops. Archive writes the file where GetZipFilePath points and returns the settings that Unzip
 * reads. ValdeRo.UseTarToDecompress selects the format Unzip reads, so each case sets it to match
 * the archive it just wrote.
 */
using System;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using GalreRo;
using GalreRo.Model;
using GalreRo.Service;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>LocalManager's unpacking and deleting, signed in to the server replacement (Unzip fetches the sitemap).</summary>
    public class OfflineRuleTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own server.
        /// </summary>
        private readonly ServerProcess _Server = new ServerProcess();

        public OfflineRuleTests()
        {
            ValdeRo.InitClient();
            Assert.True(ValdeRo.DoLogin(Steps.ADA, "lovelace", _Server.Url, false, null, "").Result.Success);
        }

        public void Dispose() => _Server.Dispose();

        /// <summary>
        /// Uses a new prototype id each call, so the loop cases and tests never share an archive or
        /// html folder.
        /// </summary>
        private static LocalShortcutSettings Archive(bool tar, string entry)
        {
            var settings = new LocalShortcutSettings("CHK4P2") { Name = "Checkout Flow", TargetPrototypeId = Guid.NewGuid() };
            using var file = File.Create(LocalManager.GetZipFilePath(settings.TargetPrototypeId));
            if (tar)
            {
                // The using declarations dispose writer, then gzip, at the end of this block, so
                // the tar and gzip trailers are written before the file closes.
                using var gzip = new GZipStream(file, CompressionLevel.Fastest);
                using var writer = new TarWriter(gzip, TarEntryFormat.Ustar);
                writer.WriteEntry(new UstarTarEntry(TarEntryType.RegularFile, entry) { DataStream = new MemoryStream(new byte[] { 60, 112, 62 }) });
            }
            else
            {
                using var zip = new ZipArchive(file, ZipArchiveMode.Create);
                // The zip case writes the same text that the tar case writes as bytes, so the
                // unpacked file reads back identically.
                using var writer = new StreamWriter(zip.CreateEntry(entry).Open());
                writer.Write("<p>");
            }
            return settings;
        }

        [Fact]
        public async Task UnzipUnpacksZipAndTarGzThenSavesTheSitemapAndSettings()
        {
            // Both formats run through the same checks in one test.
            foreach (var tar in new[] { false, true })
            {
                var settings = Archive(tar, "pages/home.html");
                ValdeRo.UseTarToDecompress = tar;
                await LocalManager.Unzip(settings);
                Assert.Equal("<p>", File.ReadAllText(Path.Combine(LocalManager.GetHtmlDir(settings.TargetPrototypeId), "pages", "home.html")));
                // A successful unpack removes the archive, writes the info file with the server's
                // sitemap, and saves the settings.
                Assert.False(File.Exists(LocalManager.GetZipFilePath(settings.TargetPrototypeId)));
                Assert.Contains("\"url\":\"cart.html\"", File.ReadAllText(LocalManager.GetInfoFilePath(settings.TargetPrototypeId)));
                Assert.NotNull(LocalData.LoadLocalSettings(settings.TargetPrototypeId));
            }
        }

        [Fact]
        public async Task UnzipRefusesAnEntryOutsideThePrototypesFolder()
        {
            foreach (var tar in new[] { false, true })
            {
                // An entry name that climbs out with .. must make Unzip throw
                // InvalidDataException, leave no file one level up, and save no settings.
                var settings = Archive(tar, "../escaped.html");
                ValdeRo.UseTarToDecompress = tar;
                await Assert.ThrowsAsync<InvalidDataException>(() => LocalManager.Unzip(settings));
                Assert.False(File.Exists(Path.Combine(LocalData.LocalHtmlPath, "escaped.html")));
                Assert.Null(LocalData.LoadLocalSettings(settings.TargetPrototypeId));
            }
        }

        [Fact]
        public async Task DeletePrototypeRemovesItsFilesAndItsRecord()
        {
            var settings = Archive(false, "home.html");
            ValdeRo.UseTarToDecompress = false;
            await LocalManager.Unzip(settings);
            LocalManager.DeletePrototype(settings.TargetPrototypeId);
            Assert.False(Directory.Exists(LocalManager.GetHtmlDir(settings.TargetPrototypeId)));
            Assert.False(File.Exists(LocalManager.GetInfoFilePath(settings.TargetPrototypeId)));
            Assert.Null(LocalData.LoadLocalSettings(settings.TargetPrototypeId));
            // A second delete after everything is gone must not throw, or the test would fail.
            LocalManager.DeletePrototype(settings.TargetPrototypeId);
        }
    }
}
