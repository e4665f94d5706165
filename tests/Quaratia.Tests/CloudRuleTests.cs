/*
 * Signs in through ValdeRo to a server started by the test and checks that folder listings come in
 * workspace, folder, prototype order with their dates and versions. It then checks the sitemap
 * helpers that flatten a page tree and cut an address down to its page path.
 */
using System;
using System.Linq;
using GalreRo;
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Utilities;
using Xunit;

namespace Quaratia.Tests
{
    public class CloudRuleTests
    {
        [Fact]
        public void ListingsPutWorkspacesThenNewestFoldersThenLatestPrototypes()
        {
            ValdeRo.InitClient();
            using var server = new ServerProcess();
            Assert.True(ValdeRo.DoLogin(Steps.ADA, "lovelace", server.Url, false, null, "").Result.Success);

            // Two empty Guids ask for the top level, which holds the workspaces; each workspace's
            // FilesystemId then scopes the listings inside it.
            var workspaces = ValdeRo.GetFolderContents(Guid.Empty, Guid.Empty).Result;
            Assert.Equal(new[] { "My Projects", "Design Team" }, workspaces.Select(e => e.Name));
            Assert.All(workspaces, e => Assert.True(e.IsFilesystem));

            var projects = ValdeRo.GetFolderContents(Guid.Empty, workspaces[0].FilesystemId).Result;
            Assert.Equal(new[] { "Empty Folder", "Client Work", "Pricing Page", "Checkout Flow" }, projects.Select(e => e.Name));
            // Comparing in UTC keeps the check independent of the machine's time zone.
            Assert.Equal(new DateTime(2023, 6, 20, 8, 0, 0), projects[3].LastModifiedOn.Value.ToUniversalTime());
            Assert.Equal(16020, projects[2].ResourceDirVersion);

            // A subfolder listing needs both the folder's FolderId and its workspace's
            // FilesystemId.
            var clientWork = ValdeRo.GetFolderContents(projects[1].FolderId, workspaces[0].FilesystemId).Result;
            Assert.Equal(new[] { "Archive", "Field Survey" }, clientWork.Select(e => e.Name));
            Assert.True(clientWork[1].IsExpoProject);
        }

        [Fact]
        public void SitemapHelpersFlattenInDepthOrderAndFindThePageOfAnAddress()
        {
            var sitemap = new Sitemap
            {
                RootNodes = new[]
                {
                    new AxPage { PageName = "A", Children = new[] { new AxPage { PageName = "A1", Children = new[] { new AxPage { PageName = "A1a" } } } } },
                    new AxPage { PageName = "B" },
                },
            };
            // Depth starts at 0 for roots, and each child follows its parent before the parent's
            // next sibling, so A1a comes before B.
            Assert.Equal(new[] { ("A", 0), ("A1", 1), ("A1a", 2), ("B", 0) }, SitemapManager.FlattenSitemap(sitemap).Select(r => (r.Page.PageName, r.Depth)));
            Assert.Null(SitemapManager.FlattenSitemap(null));

            // The host, path prefix and query are dropped even though the query holds a slash; in
            // the next case the %20 escape is decoded and the fragment is removed.
            Assert.Equal("cart.html", SitemapManager.StripUrlFromPath("https://h.example/s/t/CHK4P2/cart.html?p=a/b", true, null, true));
            Assert.Equal("my page.html", SitemapManager.StripUrlFromPath("https://h.example/s/t/my%20page.html#top", true, null, true));
            var id = Guid.NewGuid();
            // A local file address yields the path relative to the prototype's html folder,
            // without the query.
            Assert.Equal("sub/home.html", SitemapManager.StripUrlFromPath("file://" + LocalManager.GetHtmlDir(id) + "/sub/home.html?x=1", false, id, false));
        }
    }
}
