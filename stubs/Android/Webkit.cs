// Stand-in for Android.Webkit: a WebView that really fetches pages (HttpClient for http(s), the disk for file://) with
// navigation, redirects through the client, history, progress, JavaScript interfaces and the file chooser; no rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public interface IWebResourceRequest
    {
        Net.Uri Url { get; }
    }

    public enum MixedContentHandling
    {
        CompatibilityMode = 2,
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        /// <summary>
        /// Not sent with the HTTP requests made below; on Android the WebView sends it as the
        /// User-Agent header.
        /// </summary>
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 9) AppleWebKit/537.36";
        public MixedContentHandling MixedContentMode { get; set; }

        public void SetSupportZoom(bool support)
        {
        }
    }

    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();

        /// <summary>
        /// Does nothing and never calls the callback; Android clears the cookies and reports
        /// through the callback. This WebView keeps no cookies anyway, since its HttpClient has
        /// UseCookies off.
        /// </summary>
        public void RemoveAllCookies(IValueCallback callback)
        {
        }

        [Obsolete("deprecated")]
        public void RemoveAllCookie()
        {
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        [Obsolete("deprecated")]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => ShouldOverrideUrlLoading(view, request.Url.ToString());

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public abstract class FileChooserParams : Java.Lang.Object
        {
            public abstract Intent CreateIntent();

            public static Net.Uri[] ParseResult(int resultCode, Intent data) => resultCode == (int)Result.Ok && data?.Data != null ? new[] { data.Data } : null;
        }

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }

        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
    }

    public class WebView : View
    {
        private class Request : IWebResourceRequest
        {
            public Request(string url)
            {
                Url = Net.Uri.Parse(url);
            }

            public Net.Uri Url { get; }
        }

        private class AnyFileParams : WebChromeClient.FileChooserParams
        {
            public override Intent CreateIntent() => new Intent(Intent.ActionGetContent).AddCategory(Intent.CategoryOpenable).SetType("*/*");
        }

        /// <summary>The page's file input: what the app hands back is what the page received.</summary>
        private class FileInput : Java.Lang.Object, IValueCallback
        {
            private readonly WebView _View;

            public FileInput(WebView view)
            {
                _View = view;
            }

            public void OnReceiveValue(Java.Lang.Object value) => _View.ChosenFiles =
                value?.Value is Java.Lang.Object[] uris ? (uris.Length == 0 ? "(none)" : string.Join(", ", uris.Select(u => u?.ToString() ?? "(none)"))) : value?.ToString() ?? "(none)";
        }

        private static readonly HttpClient HTTP = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };

        private readonly List<string> _History = new List<string>();
        private int _Index = -1;
        private int _Generation;
        private WebViewClient _Client = new WebViewClient();
        private WebChromeClient _ChromeClient = new WebChromeClient();

        internal readonly Dictionary<string, Java.Lang.Object> JavascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        internal readonly List<string> Scripts = new List<string>();
        internal string Error;
        internal bool Loading;
        internal string ChosenFiles;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public string Title { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _Client = client ?? new WebViewClient();

        public void SetWebChromeClient(WebChromeClient client) => _ChromeClient = client ?? new WebChromeClient();

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => JavascriptInterfaces[interfaceName] = obj;

        public void LoadUrl(string url)
        {
            // A javascript: URL is only recorded in Scripts, not run; Android evaluates it in the
            // current page.
            if (url.StartsWith("javascript:", StringComparison.Ordinal))
            {
                Scripts.Add(url);
                return;
            }
            Load(url, asNavigation: false, push: true);
        }

        public void StopLoading()
        {
            _Generation++;
            Loading = false;
        }

        public bool CanGoBack() => _Index > 0;

        public bool CanGoForward() => _Index < _History.Count - 1;

        public void GoBack()
        {
            if (CanGoBack())
            {
                Load(_History[--_Index], asNavigation: false, push: false);
            }
        }

        public void GoForward()
        {
            if (CanGoForward())
            {
                Load(_History[++_Index], asNavigation: false, push: false);
            }
        }

        /// <summary>
        /// Nothing is cached here, so there is nothing to clear.
        /// </summary>
        public void ClearCache(bool includeDiskFiles)
        {
        }

        public void OnPause()
        {
        }

        public void OnResume()
        {
        }

        /// <summary>The page follows a link: a navigation the client may take over.</summary>
        internal void FollowLink(string url) => Load(Url == null ? url : new Uri(new Uri(Url), url).ToString(), asNavigation: true, push: true);

        /// <summary>The page's file input asks for a file.</summary>
        internal bool ShowFileChooser() => _ChromeClient.OnShowFileChooser(this, new FileInput(this), new AnyFileParams());

        /// <summary>
        /// Failures are left in Error and no error callback is made, while Android reports them
        /// through the WebViewClient error callbacks.
        /// </summary>
        private async void Load(string url, bool asNavigation, bool push)
        {
            var generation = ++_Generation;
            if (asNavigation && _Client.ShouldOverrideUrlLoading(this, new Request(url)))
            {
                return;
            }
            Loading = true;
            Url = url;
            Error = null;
            _Client.OnPageStarted(this, url, null);
            // Progress jumps from this fixed 10 to 100 at the end; Android reports intermediate
            // values as the page loads.
            _ChromeClient.OnProgressChanged(this, 10);
            string page = null;
            try
            {
                while (true)
                {
                    if (url.StartsWith("file://", StringComparison.Ordinal))
                    {
                        var path = Uri.UnescapeDataString(new Uri(url).AbsolutePath);
                        page = File.Exists(path) ? File.ReadAllText(path) : null;
                        Error = page == null ? "file not found" : null;
                        break;
                    }
                    using (var response = await HTTP.GetAsync(url))
                    {
                        if (generation != _Generation)
                        {
                            return;
                        }
                        var status = (int)response.StatusCode;
                        if (status >= 300 && status < 400 && response.Headers.Location != null)
                        {
                            // A redirect is a navigation of its own, which the client may take over.
                            url = new Uri(new Uri(url), response.Headers.Location).ToString();
                            if (_Client.ShouldOverrideUrlLoading(this, new Request(url)))
                            {
                                Loading = false;
                                return;
                            }
                            Url = url;
                            continue;
                        }
                        page = await response.Content.ReadAsStringAsync();
                        Error = status >= 400 ? $"HTTP {status}" : null;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Error = e.GetBaseException().Message;
            }
            if (generation != _Generation)
            {
                return;
            }
            Url = url;
            // The title comes from a regex over the raw HTML rather than from a parsed document,
            // and no script on the page ever runs.
            var title = page == null ? null : Regex.Match(page, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Title = title != null && title.Success ? System.Net.WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : null;
            if (push)
            {
                _History.RemoveRange(_Index + 1, _History.Count - _Index - 1);
                _History.Add(url);
                _Index = _History.Count - 1;
            }
            Loading = false;
            _ChromeClient.OnProgressChanged(this, 100);
            _Client.OnPageFinished(this, url);
        }
    }
}
