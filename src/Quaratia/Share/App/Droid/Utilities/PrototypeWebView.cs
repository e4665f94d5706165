using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Quaratia.Share.App.Droid.Utilities
{
    /// <summary>
    /// The prototype viewer's web view: it carries its loading indicator and reports a triple tap, which opens the
    /// sitemap.
    /// </summary>
    public class PrototypeWebView : WebView
    {
        // Longest gap between two taps of one triple tap, in milliseconds.
        private const long TAP_INTERVAL = 300;

        private int _TapCount;
        private long _LastTapTime = long.MinValue / 2;

        public PrototypeWebView(Context context) : base(context)
        {
        }

        public PrototypeWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ProgressBar LoadingIndicator { get; set; }

        public event EventHandler TripleTapped;

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                _TapCount = e.EventTime - _LastTapTime <= TAP_INTERVAL ? _TapCount + 1 : 1;
                _LastTapTime = e.EventTime;
                if (_TapCount == 3)
                {
                    _TapCount = 0;
                    TripleTapped?.Invoke(this, EventArgs.Empty);
                }
            }
            return base.OnTouchEvent(e);
        }

        public void LoadPrototypeUrl(string url)
        {
            LoadUrl(url);
        }
    }
}
