/*
 * Shows a prototype in a web view with a sitemap drawer beside it. OnCreate reads the intent
 * extras and gets the shortcut info, over the network for cloud prototypes or from local storage
 * otherwise. It then builds the sitemap adapter and selects the first page, which creates the web
 * view fragment. Drawer clicks come back through OnClick to SelectItem: positions 0 to 3 are fixed
 * control rows and later positions are pages. Shared state sits in static fields that the nested
 * fragment, web view client and gesture listener read directly, and each finished page load
 * refreshes the subtitle, highlight and back/forward icons.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using GalreRo.Service;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using System.Net;
using Android.Webkit;
using Android.Support.V4.App;
using Android.Net;
using Android.Content;
using Android.Graphics;
using Xamarin;
using Quaratia.Share.App.Droid.Adapter;
using Quaratia.Share.App.Droid.Utilities;
using GalreRo.Model;

namespace Quaratia.Share.App.Droid.Activity
{
	/// <summary>
	/// Listing Orientation and ScreenSize means rotation does not recreate the activity, so
	/// OnConfigurationChanged has to resize the drawer instead.
	/// </summary>
	[Activity (Label = "PrototypeNavigationActivity", Theme = "@style/Theme.WebViewActionBarOverlay",
		ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation | 
		Android.Content.PM.ConfigChanges.ScreenSize)]
	public class PrototypeNavigationActivity : Android.App.Activity, PrototypeSitemapAdapter.IOnItemClickListener
	{
		private static DrawerLayout _DrawerLayout;
		private static RecyclerView _DrawerList;
		/// <summary>
		/// Drawer position of the first page to show; it is set only on a fresh start, when bundle
		/// is null.
		/// </summary>
		private static int _LastSelected;
		private static Handler _Handler;
		private static ActionBar _ActionBar;
		private static Context _Context;
		/// <summary>
		/// Holds the sitemap and AuthenticatedUrl; GenerateUrl treats a null AuthenticatedUrl as a
		/// local prototype and builds a file path instead.
		/// </summary>
		private static ShortcutDisplayInfo _ShortcutInfo;
		private ActionBarDrawerToggle _DrawerToggle;
		private GestureDetector _GestureDetector;
		/// <summary>
		/// Read by the fragment and the web view client to decide whether the system bars are
		/// re-hidden.
		/// </summary>
		private static bool _HideStatusBar;
		private static bool _IsCloud;
		private static Guid _TargetPrototypeId;
		private static PrototypeSitemapAdapter _Adapter;

		protected async override void OnCreate (Bundle bundle)
		{
			try {
				base.OnCreate (bundle);
				SetContentView (Resource.Layout.prototypeNavigation);
				_DrawerLayout = FindViewById<DrawerLayout> (Resource.Id.drawer_layout);
				_DrawerList = FindViewById<RecyclerView> (Resource.Id.left_drawer);
				_GestureDetector = new GestureDetector (new PrototypeGestureListener (this));
				_Handler = new Handler ();
				_ActionBar = ActionBar;
				_Context = this;
				_DrawerLayout.SetDrawerShadow (Resource.Drawable.drawer_shadow, GravityCompat.Start);
				_DrawerList.HasFixedSize = true;
				_DrawerList.SetLayoutManager (new LinearLayoutManager (this));
				ActionBar.SetDisplayHomeAsUpEnabled (true);
				ActionBar.SetHomeButtonEnabled (true);
				ActionBar.SetDisplayShowHomeEnabled (false);
				_DrawerToggle = new SitemapActionBarDrawerToggle (this, _DrawerLayout,
					Resource.Drawable.navigationicon, Resource.String.openLabel,
					Resource.String.closeLabel);
				_DrawerLayout.SetDrawerListener (_DrawerToggle);
				// A missing extra makes ToString throw, and the outer catch then finishes the
				// activity with the slide animation.
				var authUrl = Intent.Extras.Get (Resources.GetString (Resource.String.AuthUrlExtra)).ToString ();
				var protoId = Intent.Extras.Get (Resources.GetString (Resource.String.ProtoId)).ToString ();
				var protoName = Intent.Extras.Get (Resources.GetString (Resource.String.ProtoName)).ToString ();
				var isCloud = Intent.Extras.Get (Resources.GetString (Resource.String.IsCloud)).ToString ();
				ActionBar.Title = protoName;
				// Boolean.Parse and Guid.Parse throw on malformed extras, which ends in the same
				// outer catch.
				_IsCloud = Boolean.Parse (isCloud);
				_TargetPrototypeId = System.Guid.Parse (protoId);

				if (_IsCloud) {
					_HideStatusBar = LocalData.LoadCloudSettings (authUrl).HideStatusBar;
					try {
						_ShortcutInfo = await ValdeRo.GetShortcutInfo (authUrl);
					} catch (Exception error) {
						// The type test is exact, so subclasses of WebException take the dialog
						// branch; both branches return before any adapter is built.
						if (error.GetType () == typeof(WebException)) {
							LogOut.NetworkErrorLogout (error, this);
							return;
						} else {
							Insights.Report (error);
							var builder = new AlertDialog.Builder (this);
							builder.SetTitle (GetString (Resource.String.networkError));
							// The click handler is left empty here and attached after Show,
							// because GetButton returns the dialog's button only once the dialog
							// is shown.
							builder.SetNeutralButton ("OK", delegate {
							                          	               });
							builder.SetMessage (GetString (Resource.String.networkErrorNavigateShortcutNT));
							var alert = builder.Create ();
							alert.Show ();
							var neutralButton = alert.GetButton ((int)DialogButtonType.Neutral);
							// However the dialog is dismissed, OnBackPressed runs and leaves the
							// activity.
							alert.DismissEvent += delegate(object senderInner, EventArgs args) {
								OnBackPressed ();
							};

							neutralButton.Click += delegate(object senderInner, EventArgs args) {
								alert.Dismiss ();
							};
							return;
						}
					}
					
				} else {
					var storedShortcut = LocalData.LoadLocalSettings (_TargetPrototypeId);
					_HideStatusBar = storedShortcut.HideStatusBar;
					_ShortcutInfo = LocalPrototypeManager.GetShortcutDisplayInfo (storedShortcut);

				}
				
				// The activity is the adapter's click listener, so drawer taps arrive in OnClick.
				_Adapter = new PrototypeSitemapAdapter (_ShortcutInfo.Sitemap, this);
				_DrawerList.SetAdapter (_Adapter);
				if (bundle == null) {
					// Default to first position
					_LastSelected = _Adapter.GetPositionFirstValidAxPage ();
					
					if (_IsCloud) { // get first page for HSB only
						// Cloud URLs without a page name get the first page inserted before every
						// '?', e.g. with GetUrl returning "home.html", ".../p/?k=1" becomes
						// ".../p/home.html?k=1"; a URL without '?' is left unchanged.
						if (!_ShortcutInfo.AuthenticatedUrl.Contains (".html")) {
							int firstPos = _Adapter.GetPositionFirstValidAxPage ();
							string firstUrl = _Adapter.GetUrl (firstPos, _IsCloud);
							if (firstUrl != null) {
								_LastSelected = firstPos;
								_ShortcutInfo.AuthenticatedUrl = _ShortcutInfo.AuthenticatedUrl.Replace ("?", firstUrl + "?"); // setting correct html target based on navigation select index
							}
						}
					}
					
					SelectItem (_LastSelected, _ShortcutInfo.AuthenticatedUrl);
					
				}
	
				var displayMetrics = Resources.DisplayMetrics;
				// The drawer takes 90% of the screen width, e.g. 972 pixels on a 1080-pixel-wide
				// screen.
				_DrawerList.LayoutParameters.Width = (int)(displayMetrics.WidthPixels * .9);
			} catch (Exception) {
				Finish ();
				OverridePendingTransition (Resource.Animation.left_to_right, Resource.Animation.right_to_left);
			}
		}

		/// <summary>
		/// Positions 0 to 3 are the fixed rows: 0 leaves the activity, 1 and 2 step the web
		/// history, 3 does nothing but close the drawer. Any higher position is a page. The url
		/// argument is passed on only when the fragment is first created; OnClick passes none.
		/// </summary>
		private void SelectItem (int position, string url = null)
		{
			
			try {
				switch (position) {
				case 0:
					OnBackPressed ();
					break;
				case 1:
					// BACK
					if (!PrototypeWebViewFragment.CanGoBack ()) {
						// Returning early here skips closing the drawer, so a disabled back row
						// leaves it open.
						return;
					}
					
					PrototypeWebViewFragment.GoBack ();
					break;
				case 2:
					// FORWARD
					if (!PrototypeWebViewFragment.CanGoForward ()) {
						return;
					}
					PrototypeWebViewFragment.GoForward ();

					break;
				case 3:
					break;
				default:

					var fragment = FragmentManager.FindFragmentById (Resource.Id.content_frame);
					// The first page creates the fragment, which loads its own URL; later pages
					// reuse the existing web view through script navigation.
					if (fragment == null) {
						fragment = PrototypeWebViewFragment.NewInstance (position, url); 
						

						var fragmentManager = FragmentManager;
						var ft = fragmentManager.BeginTransaction ();
						ft.Replace (Resource.Id.content_frame, fragment);
						ft.Commit ();
					} else {
						PrototypeWebViewFragment.LoadURL(GenerateUrl(position, _IsCloud));
					}
					break;
				}

				_DrawerLayout.CloseDrawer (_DrawerList);
			} catch (Exception) {
				Finish ();
				OverridePendingTransition (Resource.Animation.left_to_right, Resource.Animation.right_to_left);
			}
			
			
		}

		/// <summary>
		/// Invalidating the options menu on open and close triggers OnPrepareOptionsMenu, which
		/// keeps the action bar shown while the drawer is open and schedules hiding it once closed.
		/// </summary>
		internal class SitemapActionBarDrawerToggle : ActionBarDrawerToggle
		{
			private PrototypeNavigationActivity _Owner;

			public SitemapActionBarDrawerToggle (PrototypeNavigationActivity activity,
			                                     DrawerLayout layout, int imgRes, int openRes, int closeRes)
                : base (activity, layout, imgRes, openRes, closeRes)
			{
				this._Owner = activity;
			}

			public override void OnDrawerClosed (View drawerView)
			{
				_Owner.InvalidateOptionsMenu ();
			}

			public override void OnDrawerOpened (View drawerView)
			{
				_Owner.InvalidateOptionsMenu ();
			}
		}

		/// <summary>
		/// The adapter flags are always updated so that rows bound later show the right state;
		/// visible rows 1 and 2 are updated directly, and off-screen rows give null holders and are
		/// skipped.
		/// </summary>
		private static void UpdateNavButtons ()
		{
			var backButton = (PrototypeSitemapAdapter.PageViewHolder)_DrawerList.FindViewHolderForPosition (1);
			var forwardButton = (PrototypeSitemapAdapter.PageViewHolder)_DrawerList.FindViewHolderForPosition (2);
			_Adapter.SetBackSelectable (PrototypeWebViewFragment.CanGoBack ());
			_Adapter.SetForwardSelectable (PrototypeWebViewFragment.CanGoForward ());
			if (backButton != null && forwardButton != null) {
				backButton.imageView.SetImageResource (PrototypeWebViewFragment.CanGoBack () ?
				                                                    Resource.Drawable.back : Resource.Drawable.back_disabled);
				forwardButton.imageView.SetImageResource (PrototypeWebViewFragment.CanGoForward () ? 
				                                                     Resource.Drawable.forward : Resource.Drawable.forward_disabled);
			}

		}

		/// <summary>
		/// Resets every page row from position 4 on, then highlights target; a target of -1 finds
		/// no holder, so it only clears the highlight and stores -1 in the adapter.
		/// </summary>
		private static void UpdateCurrentPageHighlight (int target)
		{
			for (int i = 4; i < _Adapter.ItemCount; i++) {
				var pageHolder = (PrototypeSitemapAdapter.PageViewHolder)_DrawerList.FindViewHolderForPosition (i);
				if (pageHolder != null && pageHolder.relativeLayout != null) {
					pageHolder.relativeLayout.SetBackgroundResource (Resource.Drawable.sitemap_side_bar);
				}
			}
			var newSelected = ((PrototypeSitemapAdapter.PageViewHolder)_DrawerList.FindViewHolderForPosition (target));
			_Adapter.SetSelectedPosition (target);
			if (newSelected != null && newSelected.relativeLayout != null) {
				newSelected.relativeLayout.SetBackgroundResource (Resource.Color.PaleAzure);
			}
		}

		/// <summary>
		/// Swaps the page name between the last '/' and the first '?' of the authenticated URL,
		/// e.g. ".../proto/home.html?t=1" with "about.html" gives ".../proto/about.html?t=1". The
		/// URL must contain '?' after the last '/' for the Substring to succeed. An empty or
		/// matching name returns the URL unchanged.
		/// </summary>
		private static string GenerateUrl (int position, bool isCloud)
		{
			string urlToAppend = _Adapter.GetUrl (position, isCloud);
			var url = _ShortcutInfo.AuthenticatedUrl;
			if (url != null) {
				var slashIndex = url.LastIndexOf ('/');
				var questionIndex = url.IndexOf ('?');
				var currentName = url.Substring (slashIndex + 1, questionIndex - slashIndex - 1);
				if (currentName == urlToAppend || currentName == "") {
					return url; // return same URL
				} else {
					return url.Replace (currentName, urlToAppend);
				}
			} else {
				// A local prototype loads from its HTML directory, with the page name lowercased.
				return "file://" + LocalPrototypeManager.GetHtmlDir (_TargetPrototypeId) + "/" + urlToAppend.ToLower ();
			}
		}

		/// <summary>
		/// Flags are ORed onto the current visibility so the other flags are kept; ImmersiveSticky
		/// lets the bars reappear briefly on a swipe before they hide again.
		/// </summary>
		private static void HideStatusNavBar (View view)
		{
			// Status bar (top)
			int uiOptions = ( int)view.SystemUiVisibility;

			// Status bar fix (hide it)
			uiOptions |= (int)SystemUiFlags.Fullscreen;  
			// Hide the navigation bar (bottom)
			uiOptions |= (int)SystemUiFlags.HideNavigation;
			uiOptions |= (int)SystemUiFlags.ImmersiveSticky;
			// Setting the view with the new UI options
			view.SystemUiVisibility = (StatusBarVisibility)uiOptions;

		}
		#region Fragment
		/// <summary>
		/// The web view is static, so the static helpers act on the most recently created view, and
		/// CanGoBack, CanGoForward, LoadURL and GetUrl need OnCreateView to have run first.
		/// </summary>
		internal class PrototypeWebViewFragment : Android.App.Fragment
		{
			public const string ARG_SITEMAP_PAGE = "sitemap_page";
			private static WebView _WebView;
			public string _TempUrl;
			public PrototypeWebViewFragment ()
			{
				// Empty constructor required for fragment subclasses
			}
			
			public PrototypeWebViewFragment (string url)
			{
				this._TempUrl = url;
			}

			/// <summary>
			/// The position is stored in the arguments Bundle, which OnCreateView reads to choose
			/// the page to load.
			/// </summary>
			public static Android.App.Fragment NewInstance (int position, string url = null)
			{
				var fragment = url != null ?
					new PrototypeWebViewFragment (url) :
					new PrototypeWebViewFragment (); 
				var args = new Bundle ();
				args.PutInt (ARG_SITEMAP_PAGE, position);
				fragment.Arguments = args;
				return fragment;
			}

			public static void LoadURL (string url)
			{
				// The first script calls the page's navigate function; the second falls back to
				// setting location from getLinkUrl when navigate is null.
				_WebView.LoadUrl (String.Format ("javascript:$quaratia.navigate('{0}', true)", url));
				_WebView.LoadUrl (string.Format ("javascript:if ($quaratia.navigate == null) location.href = $quaratia.globalVariableProvider.getLinkUrl('{0}')", url));
			}

			public static string GetUrl ()
			{
				return _WebView.OriginalUrl;
			}



			public static bool CanGoBack ()
			{
				return _WebView.CanGoBack ();
			}

			public static bool CanGoForward ()
			{
				return _WebView.CanGoForward ();
			}

			public static void GoBack ()
			{
				if (_WebView != null && _WebView.CanGoBack ()) {
					_WebView.GoBack ();
				}
			}

			public static void GoForward ()
			{
				if (_WebView != null && _WebView.CanGoForward ()) {
					_WebView.GoForward ();
				}
			}
			
			public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
			{
				var view = inflater.Inflate (Resource.Layout.prototypeWebView, container, false);
				int position = Arguments.GetInt (ARG_SITEMAP_PAGE); // getting position
				
				_WebView = view.FindViewById<WebView> (Resource.Id.webView);
				_WebView.Settings.DomStorageEnabled = true;
				_WebView.Settings.JavaScriptEnabled = true;
				_WebView.Settings.LoadWithOverviewMode = true;
				_WebView.Settings.UseWideViewPort = true;
				_WebView.Settings.SetSupportZoom (true);
				_WebView.Settings.BuiltInZoomControls = true;
				_WebView.Settings.DisplayZoomControls = false;
				_WebView.SetWebViewClient (new PrototypeWebViewClient ());
				_WebView.SetWebChromeClient (new WebChromeClient ());
				// For cloud prototypes the authenticated URL already names the first page, so
				// GenerateUrl usually returns it unchanged on this first load.
				_WebView.LoadUrl (GenerateUrl (position, _IsCloud));


				
				_WebView.RequestFocus ();

				// Bars are hidden now and again on every system visibility change, such as the
				// user swiping them back in.
				if (_HideStatusBar) {
					HideStatusNavBar (Activity.Window.DecorView); 
					_WebView.SystemUiVisibilityChange += (sender, args) => {
						HideStatusNavBar (_WebView);
					};
				}
				
				
				return view;
			}

			public override void OnDestroy ()
			{
				// Passing true also clears the cached files on disk, not only the in-memory cache.
				_WebView.ClearCache (true);
				base.OnDestroy (); 
			}
		}
		#endregion

		#region UI Listeners
		private class PrototypeWebViewClient : WebViewClient
		{
			private bool _IsRunning;
			
			/// <summary>
			/// Phone and SMS links go to another app through ACTION_VIEW, and a failure such as no
			/// handler app is ignored; every other URL loads in the same view. Returning true tells
			/// WebView that the load was already handled here.
			/// </summary>
			public override bool ShouldOverrideUrlLoading (WebView view, string url)
			{
				//load local links in this WebView
				if (url.StartsWith ("tel:") || url.StartsWith ("sms:") || url.StartsWith ("smsto:")) {
					try {
						var intent = new Intent (Intent.ActionView, Android.Net.Uri.Parse (url));
						_Context.StartActivity (intent);
					} catch (Exception) {
					}
				} else {
					view.LoadUrl (url);
				}	
				return true;
			}

			public override void OnPageStarted (WebView view, string url, Bitmap favicon)
			{
				base.OnPageStarted (view, url, favicon);
				if (_HideStatusBar) {
					HideStatusNavBar (view);
				}
				// A start counts only while the view is visible; OnPageFinished does its work only
				// after such a start, so other finishes are ignored.
				if (!_IsRunning && view.WindowVisibility == ViewStates.Visible) {
					_IsRunning = true;
				}

			}

			public override void OnPageFinished (WebView view, string url)
			{
				base.OnPageFinished (view, url);
				if (_IsRunning) {
					_IsRunning = false;

					if (_HideStatusBar) {
						HideStatusNavBar (view);
					}
                    

					// Maps the finished URL to a sitemap entry so the drawer and subtitle follow
					// navigation made inside the page as well.
					string strippedName = SitemapManager.StripUrlFromPath (url, _IsCloud, _TargetPrototypeId);
					
					var adapterPageId = _Adapter.GetUrlPosition (strippedName);
					if (adapterPageId != -1) {
						// Example: the first sitemap page, index 0, is drawer position 4, after
						// the four control rows.
						adapterPageId += 4; // since actual sitemap items are off-set from the icons
						_ActionBar.Subtitle = _Adapter.GetPageName (adapterPageId);
						UpdateCurrentPageHighlight (adapterPageId);
						
					} else {
						// A page that is not in the sitemap clears both the subtitle and the
						// highlight.
						_ActionBar.Subtitle = "";
						UpdateCurrentPageHighlight (-1);
					}
					UpdateNavButtons ();
				}
			}
		}

		private class PrototypeGestureListener : GestureDetector.SimpleOnGestureListener
		{
			private readonly Context _Context;

			public PrototypeGestureListener (Context context)
			{
				this._Context = context;
			}

			public override bool OnFling (MotionEvent e1, MotionEvent e2, float velocityX, 
			                              float velocityY)
			{
				base.OnFling (e1, e2, velocityX, velocityY);
				
				// Only a downward fling that starts within 200 pixels of the top and travels over
				// 100 pixels counts, e.g. 50 to 180 qualifies but 50 to 140 does not. The bar is
				// then hidden again after 4 seconds unless the drawer is open.
				if (e1.RawY < e2.RawY && e1.RawY < 200f && e2.RawY - e1.RawY > 100f && !_ActionBar.IsShowing) {
					
					_ActionBar.Show ();
					_Handler.PostDelayed (HideActionBar, 4000);
				}
				return true;
			}

			/// <summary>
			/// Static, so it reads the activity's static drawer and action bar fields.
			/// </summary>
			private static void HideActionBar ()
			{
				if (!_DrawerLayout.IsDrawerOpen (_DrawerList)) {
					_ActionBar.Hide ();
				}
			}
		}
		#endregion

		public void ShowActionBar ()
		{
			if (_DrawerLayout.IsDrawerOpen (_DrawerList)) {
				ActionBar.Show ();
			}
		}

		public void HideActionBar ()
		{
			if (!_DrawerLayout.IsDrawerOpen (_DrawerList)) {
				ActionBar.Hide ();
			}
		}

		public void OnClick (View view, int position)
		{
			SelectItem (position);
		}

		// Dispatching ALL touch events allows us to pop up the action bar on swipe
		public override bool DispatchTouchEvent (MotionEvent ev)
		{
			base.DispatchTouchEvent (ev);
			return _GestureDetector.OnTouchEvent (ev);
		}

		/// <summary>
		/// Plays the slide animation on the way out, as the error paths do.
		/// </summary>
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			OverridePendingTransition (Resource.Animation.left_to_right, Resource.Animation.right_to_left);
		}

		public override bool OnPrepareOptionsMenu (IMenu menu)
		{
			// Each call while the drawer is closed posts another delayed hide, and earlier posts
			// are not removed.
			if (_DrawerLayout.IsDrawerOpen (_DrawerList)) {
				ActionBar.Show ();
			} else {
				_Handler.PostDelayed (HideActionBar, 4000);
			}
			return base.OnPrepareOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// The drawer toggle takes the home button press to open or close the drawer.
			if (_DrawerToggle.OnOptionsItemSelected (item)) {
				return true;
			}

			var id = item.ItemId;
			return base.OnOptionsItemSelected (item);
		}

		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged (newConfig);
			_DrawerToggle.OnConfigurationChanged (newConfig);
			var displayMetrics = this.Resources.DisplayMetrics;
			// With no recreation on rotation, the 90% width is recomputed here for the new screen
			// width.
			_DrawerList.LayoutParameters.Width = (int)(displayMetrics.WidthPixels * .9);
		}

		protected override void OnPostCreate (Bundle savedInstanceState)
		{
			base.OnPostCreate (savedInstanceState);
			// Syncing after the activity's state is restored makes the toggle icon match whether
			// the drawer is open or closed.
			_DrawerToggle.SyncState ();
		}

	
		
	}
}
