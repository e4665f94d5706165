/*
 * JSON shapes for a prototype's sitemap, with helpers that find the first real page and build a
 * cloud URL for a page.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalreRo.Model
{
  public class AxPage
  {
    [JsonProperty("pageName")]
    public string PageName { get; set; }
    [JsonProperty("type"), JsonConverter(typeof(StringEnumConverter))]
    public PageType PageType { get; set; }
    [JsonProperty("url")]
    public string Url { get; set; }
    [JsonProperty("children")]
    public IEnumerable<AxPage> Children { get; set; }
  }

  public class Sitemap
  {
    [JsonProperty("rootNodes")]
    public IEnumerable<AxPage> RootNodes { get; set; }

    /// <summary>
    /// Searches depth-first, in order, so a folder's children are checked before its later
    /// siblings; for [Folder[A], B] the result is A. Returns null when the tree holds only folders
    /// or is null.
    /// </summary>
    public static AxPage GetFirstNonFolderPage(IEnumerable<AxPage> root)
    {
      if (root == null)
        return null;

      foreach (var axPage in root)
      {
        if (axPage.PageType != PageType.Folder)
          return axPage;

        var childPage = GetFirstNonFolderPage(axPage.Children);

        if (childPage != null)
          return childPage;
      }
      
      return null;
    }
    
    /// <summary>
    /// This function takes an authUrl (like
    /// https://prototypes.example/abc123/?path=process-flow.html) and swaps the path with pageUrl
    /// (like _page.html).  The resulting URL would be
    /// https://prototypes.example/abc123/_page.html?path=process-flow.html
    /// </summary>
    public static string GetCloudUrlForPage(string authUrl, string pageUrl)
    {
      // Needs a '?' after the last '/'; without one, questIdx is -1 and Substring throws. For
      // .../abc123/old.html?path=x the old page is old.html, and pageUrl replaces it.
      var slashIdx = authUrl.LastIndexOf('/');
      var questIdx = authUrl.IndexOf('?');
      string oldPageUrl = authUrl.Substring(slashIdx + 1, questIdx - slashIdx - 1);

      // An empty old page means a '/' comes right before the '?', so pageUrl is simply inserted at
      // the '?'.
      if (oldPageUrl == "")
        return authUrl.Insert(questIdx, pageUrl);

      if (oldPageUrl != pageUrl && oldPageUrl != "")
        return authUrl.Remove(slashIdx + 1, oldPageUrl.Length).Insert(slashIdx + 1, pageUrl);
      
      return authUrl;
    }
  }

  public class Document
  {
    [JsonProperty("sitemap")]
    public Sitemap Sitemap { get; set; }
  }
}
