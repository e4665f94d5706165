/*
 * Turns a prototype's page tree into a flat list of rows and works out page paths. FlattenSitemap
 * walks the root nodes depth-first, putting each parent before its children and tagging each row
 * with its depth. StripUrlFromPath reduces a cloud or local URL to the page part, without query or
 * fragment. FindFirstValidAxPage picks the first row that is not a folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalreRo;
using GalreRo.Model;
using GalreRo.Service;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Quaratia.Share.App.Droid.Utilities
{
    public class SitemapManager
    {
        /// <summary>
        /// A null sitemap gives null, not an empty list. Example: root R with children A, which has
        /// child A1, and B, gives rows R depth 0, A depth 1, A1 depth 2, B depth 1.
        /// </summary>
        public static IList<AxPageRow> FlattenSitemap(Sitemap sitemap)
        {
            var currList = new List<AxPageRow>();
            if (sitemap == null)
            {
                return null;
            }

            foreach (var page in sitemap.RootNodes)
            {
                currList.Add(new AxPageRow(page, 0));

                FlattenChildren(currList, page.Children, 1);
            }

            return currList;
        }

        private static void FlattenChildren(ICollection<AxPageRow> currList, IEnumerable<AxPage> children, int depth)
        {
            // A page with null children ends that branch. The recursion goes as deep as the tree.
            if (children == null)
            {
                return;
            }

            foreach (var child in children)
            {
                currList.Add(new AxPageRow(child, depth));
                FlattenChildren(currList, child.Children, depth + 1);
            }
        }

        public static string StripUrlFromPath(string path, bool isCloud, Guid? prototypeId, bool decodeUrl)
        {
            string suffix;
            if (isCloud)
            {
                var urlParamsIndex = path.IndexOf('?');
                // Keeps the text after the last '/' before any query. For "a/b/page.html?x=1" this
                // gives "page.html?x=1"; the query is cut below.
                var objectKeyIndex = (urlParamsIndex > -1 ? path.Remove(urlParamsIndex) : path).LastIndexOf('/');
                suffix = path.Remove(0, objectKeyIndex + 1);
            }
            else
            {
                // A null prototype id uses the Guid.Empty directory. Replace removes every
                // occurrence of the local root, and a path outside it passes through whole to the
                // cuts below.
                var localRoot = "file://" + LocalManager.GetHtmlDir(prototypeId ?? Guid.Empty) + "/";
                suffix = path.Replace(localRoot, "");
            }

            var questionIndex = suffix.IndexOf('?');
            var poundIndex = suffix.IndexOf('#');

            // The cut is at whichever of '?' and '#' comes first; for "p.html?a#b" and
            // "p.html#b?a" this gives "p.html".
            if (questionIndex > -1 && (poundIndex == -1 || questionIndex < poundIndex))
            {
                suffix = suffix.Substring(0, questionIndex);
            }
            else if (poundIndex > -1)
            {
                suffix = suffix.Substring(0, poundIndex);
            }

            // Decoding comes after the cuts, so an encoded %3F or %23 in a file name stays part of
            // the name and is not taken as a cut point.
            if (decodeUrl && !string.IsNullOrEmpty(suffix))
            {
                suffix = System.Net.WebUtility.UrlDecode(suffix);
            }

            return suffix;
        }

        /// <summary>
        /// An empty list throws from First(). If every row is a folder, the first row's page is
        /// returned.
        /// </summary>
        public static AxPage FindFirstValidAxPage(IList<AxPageRow> pages)
        {
            var currPage = pages.First();
            foreach (var page in pages)
            {
                if (page.Page.PageType != PageType.Folder)
                {
                    currPage = page;
                    break;
                }
            }

            return currPage.Page;
        }
    }

    public class AxPageRow
    {
        public AxPage Page { get; set; }
        public int Depth { get; set; }
        /// <summary>
        /// Starts false. Callers set it, since nothing in this class does.
        /// </summary>
        public bool Selected { get; set; }

        public AxPageRow(AxPage page, int depth)
        {
            Page = page;
            Depth = depth;
        }
    }
}
