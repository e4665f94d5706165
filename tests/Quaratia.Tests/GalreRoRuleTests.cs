/*
 * Tests GalreRo helpers without a device: request addresses built against the current server,
 * query string parsing, sitemap walks, saved shortcut settings, cleanup of local prototype files,
 * creator scripts turned into JSON, and weak event handlers. RequestBuilder.Server and the
 * LocalData paths are static state. Each test that uses them sets them first, and the request test
 * puts the server back to empty in finally so that later tests see the default.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using GalreRo;
using GalreRo.Model;
using GalreRo.Service;
using GalreRo.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Quaratia.Tests
{
    public class GalreRoRuleTests
    {
        [Fact]
        public void RequestBuilderEscapesValuesAndFollowsTheServer()
        {
            try
            {
                // An empty server means the default cloud host, so requests start with
                // SHARE_QUARATIA_COM and IsEnterprise is false.
                RequestBuilder.Server = "";
                // Values are percent-encoded: the space becomes %20 and & becomes %26, so it
                // cannot split the query.
                Assert.Equal(RequestBuilder.SHARE_QUARATIA_COM + "/fs/x?a=b%20c&d=%26", RequestBuilder.Get("/fs/x", new QueryParam("a", "b c"), new QueryParam("d", "&")));
                // With no parameters the address still ends in a bare question mark.
                Assert.Equal(RequestBuilder.SHARE_QUARATIA_COM + "/user/logout?", RequestBuilder.Get("/user/logout"));
                Assert.False(RequestBuilder.IsEnterprise);
                Assert.Equal("https://links.prototypes.example/ABC", RequestBuilder.GetShortcutUrl("ABC"));

                // Naming the default host explicitly, here with a trailing slash, already counts
                // as enterprise, yet shortcut links still use the public shortcut host.
                RequestBuilder.Server = RequestBuilder.SHARE_QUARATIA_COM + "/";
                Assert.True(RequestBuilder.IsEnterprise);
                Assert.Equal("https://links.prototypes.example/ABC", RequestBuilder.GetShortcutUrl("ABC"));

                // Any other host, with its port, is used for both shortcuts and requests.
                RequestBuilder.Server = "http://share.corp.example:8080";
                Assert.True(RequestBuilder.IsEnterprise);
                Assert.Equal("http://share.corp.example:8080/ABC", RequestBuilder.GetShortcutUrl("ABC"));
                Assert.Equal("http://share.corp.example:8080/user/getconfig?", RequestBuilder.Get("/user/getconfig"));
            }
            finally
            {
                RequestBuilder.Server = "";
            }
        }

        [Fact]
        public void QueryParamsAreSplitAndDecoded()
        {
            // The leading question mark is dropped, and %2B decodes to a plus sign rather than to
            // a space.
            var query = HttpUtility.GetQueryParams("?authToken=a%2Bb&userId=7");
            Assert.Equal("a+b", query["authToken"]);
            Assert.Equal("7", query["userId"]);
            // An empty string gives an empty collection rather than null.
            Assert.Empty(HttpUtility.GetQueryParams(""));
        }

        [Fact]
        public void SitemapFindsTheFirstPageAndSwapsCloudPages()
        {
            var sitemap = new Sitemap
            {
                RootNodes = new[]
                {
                    new AxPage { PageName = "Empty", PageType = PageType.Folder },
                    new AxPage { PageName = "Flows", PageType = PageType.Folder, Children = new[] { new AxPage { PageName = "Cart", PageType = PageType.Flow, Url = "cart.html" } } },
                    new AxPage { PageName = "Home", PageType = PageType.Wireframe, Url = "home.html" },
                },
            };
            // The search goes depth first and skips folders, so Cart inside Flows wins over Home,
            // which comes later at the top level; the empty folder is passed over.
            Assert.Equal("cart.html", Sitemap.GetFirstNonFolderPage(sitemap.RootNodes).Url);
            // A tree that holds only folders yields null.
            Assert.Null(Sitemap.GetFirstNonFolderPage(new[] { new AxPage { PageType = PageType.Folder } }));

            // When the path ends in a slash before the query, the page name is inserted there and
            // the query is kept; otherwise the last segment is replaced.
            Assert.Equal("https://p.example/abc/_page.html?path=x.html", Sitemap.GetCloudUrlForPage("https://p.example/abc/?path=x.html", "_page.html"));
            Assert.Equal("https://p.example/abc/cart.html?v=1", Sitemap.GetCloudUrlForPage("https://p.example/abc/home.html?v=1", "cart.html"));
        }

        [Fact]
        public void LocalDataSavesAndLoadsLocalAndCloudSettings()
        {
            LocalData.InitPaths(Guid.NewGuid());
            var id = Guid.NewGuid();
            LocalData.Save(new LocalShortcutSettings("LOC1") { Name = "Local one", TargetPrototypeId = id, ResourceDirVersion = 3700, HideStatusBar = true });
            LocalData.Save(new CloudShortcutSettings("CLD1") { HideStatusBar = true });

            // Local settings can be loaded by target prototype id, which gives one record, or by
            // shortcut code, which gives a sequence.
            var local = LocalData.LoadLocalSettings(id);
            Assert.Equal(("Local one", 3700, true), (local.Name, local.ResourceDirVersion, local.HideStatusBar));
            Assert.Equal(id, LocalData.LoadLocalSettings("LOC1").Single().TargetPrototypeId);
            Assert.True(LocalData.LoadCloudSettings("CLD1").HideStatusBar);
            // A code that was never saved still gives settings with default values instead of
            // null.
            Assert.False(LocalData.LoadCloudSettings("NEVER").HideStatusBar);

            // Saving the changed loaded object updates what the next load by id returns.
            local.HideStatusBar = false;
            LocalData.Save(local);
            Assert.False(LocalData.LoadLocalSettings(id).HideStatusBar);
            LocalData.DeleteLocalPrototype(id);
            Assert.Null(LocalData.LoadLocalSettings(id));
        }

        [Fact]
        public void CleanupRemovesLeftoversAndKeepsWhatIsSaved()
        {
            LocalData.InitPaths(Guid.NewGuid());
            // There are three prototypes: one saved with its html folder, one saved with only a
            // leftover archive, and one html folder with no saved record.
            Guid saved = Guid.NewGuid(), leftoverZip = Guid.NewGuid(), orphan = Guid.NewGuid();
            LocalData.Save(new LocalShortcutSettings("KEEP") { Name = "Kept", TargetPrototypeId = saved });
            LocalData.Save(new LocalShortcutSettings("HALF") { Name = "Half done", TargetPrototypeId = leftoverZip });
            Directory.CreateDirectory(LocalManager.GetHtmlDir(saved));
            Directory.CreateDirectory(LocalManager.GetHtmlDir(orphan));
            File.WriteAllText(LocalManager.GetZipFilePath(leftoverZip), "partial");
            // A file in the archive folder that is not named after a prototype; cleanup must leave
            // it alone.
            File.WriteAllText(Path.Combine(LocalData.LocalZipPath, "notes.txt"), "not an archive");

            // Cleanup deletes html folders that have no record and deletes leftover archives
            // together with their records, while the saved prototype and the unrelated file stay.
            LocalManager.Cleanup();

            Assert.True(Directory.Exists(LocalManager.GetHtmlDir(saved)));
            Assert.False(Directory.Exists(LocalManager.GetHtmlDir(orphan)));
            Assert.False(File.Exists(LocalManager.GetZipFilePath(leftoverZip)));
            Assert.Null(LocalData.LoadLocalSettings(leftoverZip));
            Assert.NotNull(LocalData.LoadLocalSettings(saved));
            Assert.True(File.Exists(Path.Combine(LocalData.LocalZipPath, "notes.txt")));
        }

        [Fact]
        public void DeMinifierTurnsACreatorScriptIntoJson()
        {
            // The creator calls _ with short variable names, which the trailing assignments bind.
            // DeMinify substitutes the values and reads the arguments as alternating keys and
            // values, so name maps to Home "1", pages to [1, {when: Date}], and none to null. The
            // Date stays a JSON constructor token.
            var script = "var _creator = function() { return _(a, b, c, [d, _(e, f)], g, h); }; var a=\"name\",b=\"Home \\\"1\\\"\",c=\"pages\",d=1,e=\"when\",f=new Date(1580601600000.5),g=\"none\",h=null;";
            var json = JObject.Parse(DeMinifier.DeMinify(script));
            Assert.Equal("Home \"1\"", (string)json["name"]);
            Assert.Equal(1, (int)json["pages"][0]);
            Assert.Equal(1580601600000L, (long)((JConstructor)json["pages"][1]["when"]).First);
            Assert.Equal(JTokenType.Null, json["none"].Type);
        }

        /// <summary>
        /// Counts how often its handler runs, so the test can tell which subscriptions are still
        /// called.
        /// </summary>
        private class Listener
        {
            public int Calls;

            public void Handle(object sender, EventArgs e) => Calls++;
        }

        /// <summary>
        /// NoInlining keeps the Listener created here out of the test method's frame, so only the
        /// weak event refers to it and GC.Collect can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Subscribe(AxWeakEvent<EventArgs> weakEvent) => weakEvent.Add(new EventHandler(new Listener().Handle));

        [Fact]
        public void WeakEventDropsAHandlerWhoseTargetWasCollected()
        {
            var weakEvent = new AxWeakEvent<EventArgs>();
            var alive = new Listener();
            weakEvent.Add(new EventHandler(alive.Handle));
            Subscribe(weakEvent);
            // Collecting and waiting for finalizers lets the unreachable listener go before Invoke
            // runs.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            weakEvent.Invoke(this, EventArgs.Empty);
            Assert.Equal(1, alive.Calls);
            // Removing with a new delegate for the same target and method takes out the live
            // handler; the collected one is already gone, so IsHandled becomes false.
            weakEvent.Remove(new EventHandler(alive.Handle));
            Assert.False(weakEvent.IsHandled);
            // Keeps alive reachable up to this point, so it cannot be collected before the checks
            // above.
            GC.KeepAlive(alive);
        }
    }
}
