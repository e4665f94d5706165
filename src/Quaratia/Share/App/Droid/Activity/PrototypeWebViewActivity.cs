/*
 * Shows a prototype in a WebView, either from a cloud shortcut fetched through ValdeRo or from a
 * local copy loaded by file URL. OnCreate reads its parameters from the saved bundle or the
 * launching intent, builds a ShortcutDisplayInfo, sets up the WebView and loads the first page.
 * OnSaveInstanceState writes the same keys back, so a recreated activity follows the same path.
 * The WebView, adapter and launch parameters are held in static fields, which is what lets the
 * nested web client reach them. A sitemap dialog offers back, forward, refresh and exit, and page
 * JavaScript can call exit and refresh through the ShareApp bridge.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Net;
using Android.Support.V7.Widget;
using Android.Support.V7.App;

using Quaratia.Share.App.Droid.Adapter;
using Quaratia.Share.App.Droid.Utilities;

using GalreRo;
using GalreRo.Model;
using GalreRo.Service;
using GalreRo.Utils;

using Java.IO;
using Java.Interop;

using Microsoft.AppCenter.Crashes;

using Environment = Android.OS.Environment;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace Quaratia.Share.App.Droid.Activity
{
	[Activity(
	Label = "PrototypeWebViewActivity",
	ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize )]
	public class PrototypeWebViewActivity : AxActivity, PrototypeSitemapAdapter.IOnItemClickListener
	{
		/// <summary>
		/// Drives the loading bar from page progress and routes page file-input requests to the
		/// activity's chooser callback.
		/// </summary>
		private class PrototypeWebChromeClient : WebChromeClient
		{
			private readonly Action<IValueCallback, Intent> _FileChooserCallBack;

			public PrototypeWebChromeClient( Action<IValueCallback, Intent> callback )
			{
				_FileChooserCallBack = callback;
			}

			public override void OnProgressChanged( WebView view, int newProgress )
			{
				base.OnProgressChanged( view, newProgress );

				// The cast assumes the client is only attached to a PrototypeWebView; without an
				// indicator, progress is ignored.
				var loadingIndicator = ( (PrototypeWebView)view ).LoadingIndicator;
				if ( loadingIndicator == null )
				{
					return;
				}

				// At 100 the bar is hidden. Any lower value re-shows it as a determinate bar, and
				// the progress value is written in both cases.
				if ( newProgress == 100 )
				{
					loadingIndicator.Visibility = ViewStates.Gone;
				}
				else if ( loadingIndicator.Visibility != ViewStates.Visible )
				{
					loadingIndicator.Visibility = ViewStates.Visible;
					loadingIndicator.Indeterminate = false;
				}

				loadingIndicator.Progress = newProgress;
			}

			/// <summary>
			/// Exported so the older WebView can find this unlisted chooser hook by name. It passes
			/// a null intent, so the activity builds its own image picker intent.
			/// </summary>
			[Export]
			public void openFileChooser( IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture )
			{
				_FileChooserCallBack( uploadMsg, null ); // Tell activity to be a "Files" dialog
			}

			// Allow >= Android 5.0 Javascript to type="file"..
			public override bool OnShowFileChooser( WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams )
			{
				base.OnShowFileChooser( webView, filePathCallback, fileChooserParams );

				// Returning true means this app now owns filePathCallback and must answer it,
				// which OnActivityResult does.
				_FileChooserCallBack( filePathCallback, fileChooserParams.CreateIntent() );
				return true;
			}
		}


		private class PrototypeWebViewClient : WebViewClient
		{
			/// <summary>
			/// Set only when a page starts while the window is visible. OnPageFinished does its
			/// work only for such a start and then clears the flag.
			/// </summary>
			private Boolean isRunning;

			[Obsolete( "deprecated" )]
			public override Boolean ShouldOverrideUrlLoading( WebView view, string url )
			{
				// String overload for older Android versions; the request overload below handles
				// the same schemes on newer ones.
				if ( url.StartsWith( "tel:" ) || url.StartsWith( "sms:" ) || url.StartsWith( "smsto:" ) )
				{
					try
					{
						// Phone and SMS links go to an outside app, and returning true stops the
						// WebView from loading them. If no app can take the intent, false lets the
						// WebView try the URL itself.
						var intent = new Intent( Intent.ActionView, Uri.Parse( url ) );
						view.Context.StartActivity( intent );
						return true;
					}
					catch
					{
						return false;
					}
				}
				return false;
			}

			public override Boolean ShouldOverrideUrlLoading( WebView view, IWebResourceRequest request )
			{
				var url = request.Url.ToString();
				if ( url.StartsWith( "tel:" ) || url.StartsWith( "sms:" ) || url.StartsWith( "smsto:" ) )
				{
					try
					{
						var intent = new Intent( Intent.ActionView, Uri.Parse( url ) );
						view.Context.StartActivity( intent );
						return true;
					}
					catch
					{
						return false;
					}
				}
				return false;
			}

			public override void OnPageStarted( WebView view, string url, Bitmap favicon )
			{
				base.OnPageStarted( view, url, favicon );
				if ( !isRunning && view.WindowVisibility == ViewStates.Visible )
				{
					isRunning = true;
				}
			}

			public override void OnPageFinished( WebView view, string url )
			{
				base.OnPageFinished( view, url );
				if ( isRunning )
				{
					isRunning = false;
					// The load is done, so the bar is hidden here too, in case progress never
					// reached 100.
					var loadingIndicator = ( (PrototypeWebView)view ).LoadingIndicator;
					if ( loadingIndicator != null )
					{
						loadingIndicator.Visibility = ViewStates.Gone;
					}
					// Turns the finished URL back into a page name and highlights that page in the
					// sitemap. This keeps the dialog's selection in step with in-page navigation.
					// Expo prototypes have no sitemap adapter, so they are skipped.
					if ( !_IsExpo )
					{
						var pageName = SitemapManager.StripUrlFromPath( url, _IsCloud, _TargetPrototypeId, true );
						var position = _Adapter.GetUrlPosition( pageName );
						_Adapter.SetSelectedPosition( position );
					}
				}
			}
		}


		/// <summary>
		/// Exposed to page JavaScript as "ShareApp". Its methods run off the UI thread, so each
		/// action is posted back with RunOnUiThread.
		/// </summary>
		public class JSInterface : Java.Lang.Object
		{
			private PrototypeWebViewActivity _Activity;

			public JSInterface( PrototypeWebViewActivity activity )
			{
				_Activity = activity;
			}

			[Export]
			[JavascriptInterface]
			public void PrototypeMenuButtonClick( String buttonId )
			{
				// Only "exit" and "refresh" are handled; any other id is ignored.
				if ( buttonId == "exit" )
				{
					_Activity.RunOnUiThread( () =>
					{
						_Activity.ExitPrototype();
					} );
				}
				else if ( buttonId == "refresh" )
				{
					_Activity.RunOnUiThread( () =>
					{
						_Activity.RefreshPrototype();
					} );
				}
			}
		}

		/// <summary>
		/// Static, so they outlive a single instance: a new activity overwrites them in OnCreate,
		/// and OnDestroy clears only _WebView.
		/// </summary>
		private static PrototypeWebView _WebView;
		private static PrototypeSitemapAdapter _Adapter;
		private static ShortcutDisplayInfo _ShortcutInfo;
		private static bool _HideStatusBar;
		private static bool _IsCloud;
		private static bool _IsExpo;
		private static Guid _TargetPrototypeId;
		private static String _PrototypeUrl;
		private static Int32 _ResourceDirVersion;

		/// <summary>
		/// The pending WebView callback for a file chooser. It is cleared once answered, so it is
		/// delivered at most once.
		/// </summary>
		IValueCallback _PickerUploadMessage;
		/// <summary>
		/// Where the camera intent was told to write its photo, used as the result when the chooser
		/// returns no data.
		/// </summary>
		private Uri _PickerCameraPhotoPath;
		private const int FILECHOOSER_RESULTCODE = 1;

		/// <summary>
		/// Picks which threshold to compare against from the digit count of the version. For
		/// example, the 3599 default has four digits and is tested against RP9_RESOURCE_DIR; a
		/// five-digit value is tested against the five-digit constant.
		/// </summary>
		private static bool IsPreRp9Gen()
		{
			if ( _ResourceDirVersion.ToString().Length >= 5 )
			{
				return _ResourceDirVersion < AxConstants.RP9_RESOURCE_DIR_FIVE_DIGIT;
			}
			else
			{
				return _ResourceDirVersion < AxConstants.RP9_RESOURCE_DIR;
			}
		}

		Android.Support.V7.App.AlertDialog _CurrentDialog;

		/// <summary>
		/// async void, so the framework continues the lifecycle while the awaits below are pending.
		/// _WebView may therefore still be unset when OnResume or OnPause run.
		/// </summary>
		protected override async void OnCreate( Bundle bundle )
		{
			// A saved bundle from recreation wins over the launching intent; both are written with
			// the same keys.
			var extras = bundle ?? Intent.Extras;

			// Resets ValdeRo unless the caller explicitly passed false. A missing key, or having
			// no extras at all, counts as true.
			if ( extras?.GetBoolean( RECONNECT_VALDERO_KEY, true ) ?? true )
			{
				ValdeRo.Started = false;
			}
			base.OnCreate( bundle );

			string targetPrototypeId = extras?.GetString( Resources.GetString( Resource.String.mypref_webview_targetprototypeid ) );
			// Without a prototype id there is nothing to show, so the activity returns to
			// ValdeRoActivity, clearing activities above it, and finishes.
			if ( String.IsNullOrEmpty( targetPrototypeId ) )
			{
				var intent = new Intent( this, typeof( ValdeRoActivity ) );
				intent.PutExtra( RECONNECT_VALDERO_KEY, false );
				intent.SetFlags( ActivityFlags.ClearTop );
				StartActivity( intent );
				Finish();
				return;
			}

			SetContentView( Droid.Resource.Layout.activity_prototype_webview );

			_TargetPrototypeId = Guid.Parse( targetPrototypeId );
			_IsCloud = extras.GetBoolean( Resources.GetString( Resource.String.mypref_webview_iscloud ), true );
			_IsExpo = extras.GetBoolean( Resources.GetString( Resource.String.mypref_webview_isexpo ), false );
			var intentShortcut = extras.GetString( Resources.GetString( Resource.String.mypref_webview_shortcut ) );
			_PrototypeUrl = extras.GetString( Resources.GetString( Resource.String.mypref_webview_url ) );
			// 3599 is used when the key is absent. Local prototypes replace it below with the
			// version stored in their settings.
			_ResourceDirVersion = extras.GetInt( Resources.GetString( Resource.String.mypref_webview_resourcedirversion ), 3599 );

			if ( _IsCloud )
			{
				await ValdeRo.WaitForStartup();

				// The server may never have been started because the user lost network connection...
				if ( ValdeRo.IsOffline )
				{
					var intent = new Intent( this, typeof( ValdeRoActivity ) );
					intent.PutExtra( ValdeRoActivity.STARTUP_AS_LOCAL_KEY, true );
					intent.PutExtra( RECONNECT_VALDERO_KEY, false );
					intent.SetFlags( ActivityFlags.ClearTop );
					StartActivity( intent );
					Finish();
					return;
				}
				// User may have switched networks between starting the server and viewing this prototype...
				else if ( ValdeRo.ShouldLogout )
				{
					await LogOut.AuthenticateErrorLogout( Resources.GetString( Resource.String.message_wrong_account ), this );
					return;
				}

				// The status-bar setting is read before the shortcut fetch, which may throw.
				_HideStatusBar = LocalData.LoadCloudSettings( intentShortcut ).HideStatusBar;
				try
				{
					_ShortcutInfo = await ValdeRo.GetShortcutInfo( intentShortcut, _PrototypeUrl, _IsExpo );
				}
				catch ( Exception e )
				{
					// The user was logged out and lost their internet connection at some point in the last half hour...
					if ( e.GetType() == typeof( System.Net.WebException ) )
					{
						await LogOut.NetworkErrorLogout( e, this );
					}
					else
					{
						Crashes.TrackError( e );
						var builder = AndroidController.GetAlertBuilder( this );
						// InvalidOperationException gets the prototype-list message; any other
						// exception gets the load-error message.
						builder.SetMessage( ( e.GetType() == typeof( InvalidOperationException ) )
									? GetString( Resource.String.message_prototype_list_error )
									: GetString( Resource.String.message_prototype_load_error ) );
						builder.SetTitle( GetString( Resource.String.title_error ) );
						builder.SetNeutralButton( "OK", ( EventHandler<DialogClickEventArgs> )null );
						var alert = builder.Create();
						alert.Show();

						var neutralButton = alert.GetButton( ( int )DialogButtonType.Neutral );
						// Dismissing the dialog in any way, including through OK, runs
						// OnBackPressed and so leaves the activity.
						alert.DismissEvent += ( object sender, EventArgs args ) =>
						  {
							  OnBackPressed();
						  };

						neutralButton.Click += ( object senderInner, EventArgs args ) =>
						  {
							  alert.Dismiss();
						  };

						return;
					}
				}
			}
			else
			{
				// The local path reads everything, including the resource version, from the stored
				// shortcut instead of the intent.
				var shortcut = LocalData.LoadLocalSettings( _TargetPrototypeId );
				_HideStatusBar = shortcut.HideStatusBar;
				_ShortcutInfo = LocalPrototypeManager.GetShortcutDisplayInfo( shortcut );
				_ResourceDirVersion = shortcut.ResourceDirVersion;
			}

			_WebView = FindViewById<PrototypeWebView>( Droid.Resource.Id.webview );
			_WebView.Settings.AllowFileAccessFromFileURLs = true;
			_WebView.LoadingIndicator = FindViewById<ProgressBar>( Droid.Resource.Id.loadingIndicator );

			// RP9 gen will never show the sitemap in this way, be it a zip or a cloud app.
			if ( _HideStatusBar )
			{
				HideStatusNavBar( _WebView );
			}

			// Only older-generation, non-Expo prototypes get the triple-tap sitemap. Newer ones
			// never register it.
			if ( IsPreRp9Gen() && !_IsExpo )
			{
				_WebView.TripleTapped += ( object sender, EventArgs args ) =>
				  {
					  ShowSitemap();
				  };
			}

			// The system re-shows the bars after some interactions; this puts them away again
			// whenever visibility changes.
			_WebView.SystemUiVisibilityChange += ( object sender, View.SystemUiVisibilityChangeEventArgs args ) =>
			  {
				  if ( _HideStatusBar )
				  {
					  HideStatusNavBar( ( WebView )sender );
				  }
			  };

			_WebView.Settings.DomStorageEnabled = true;
			_WebView.Settings.JavaScriptEnabled = true;

			// Pursue websites's preferred viewport setting (This will allow controlling sizing by their "meta viewport")
			_WebView.Settings.LoadWithOverviewMode = true;
			_WebView.Settings.UseWideViewPort = true;

			// Webview zoom controls (+/-)
			_WebView.Settings.SetSupportZoom( true );
			_WebView.Settings.BuiltInZoomControls = true;
			_WebView.Settings.DisplayZoomControls = false;

			// Appends a marker to the default user agent so pages can detect this app.
			_WebView.Settings.UserAgentString += " ShareApp";

			_WebView.AddJavascriptInterface( new JSInterface( this ), "ShareApp" ); // Inject exit/refresh functions
			_WebView.SetWebViewClient( new PrototypeWebViewClient() );
			_WebView.SetWebChromeClient( new PrototypeWebChromeClient( ( IValueCallback uploadMsg, Intent intent ) =>
			{
				// Stored so OnActivityResult can answer the same callback the WebView handed over.
				_PickerUploadMessage = uploadMsg;

				var extraIntents = new List<IParcelable>();

				// Camera capture
				var cameraIntent = new Intent( MediaStore.ActionImageCapture );
				// The camera option is offered only when an app can take the capture and the
				// output file can be made. Any failure just drops the option.
				if ( cameraIntent.ResolveActivity( PackageManager ) != null )
				{
					try
					{
						_PickerCameraPhotoPath = Uri.FromFile( CreateImageFile() );
						cameraIntent.PutExtra( MediaStore.ExtraOutput, _PickerCameraPhotoPath );
						extraIntents.Add( cameraIntent );
					}
					catch { }
				}

				// Video capture
				var videoIntent = new Intent( MediaStore.ActionVideoCapture );
				if ( videoIntent.ResolveActivity( PackageManager ) != null )
				{
					extraIntents.Add( videoIntent );
				}

				// File	chooser
				if ( intent == null )
				{
					intent = new Intent( Intent.ActionGetContent );
					intent.AddCategory( Intent.CategoryOpenable );
					intent.SetType( "image/*" );			// Files type
				}

				// Start "Complete Action Using *" Dialog
				var chooserIntent = Intent.CreateChooser( intent, "Choose an action" );
				// Camera and video options are shown next to the main intent in the same chooser.
				chooserIntent.PutExtra( Intent.ExtraInitialIntents, extraIntents.ToArray() );
				StartActivityForResult( chooserIntent, FILECHOOSER_RESULTCODE );
			} ) );

			// https://developer.android.com/reference/android/webkit/WebSettings.html#setMixedContentMode(int)
			if ( Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop )
			{
				_WebView.Settings.MixedContentMode = MixedContentHandling.CompatibilityMode;
			}

			if ( !_IsExpo )
			{
				// The adapter comes from the shortcut's sitemap, and the first valid page is
				// pre-selected. An authenticated URL, when present, is loaded instead of the
				// generated page URL.
				_Adapter = new PrototypeSitemapAdapter( _ShortcutInfo.Sitemap, this );
				var firstValidPageIndex = _Adapter.GetPositionFirstValidAxPage();
				_Adapter.SetSelectedPosition( firstValidPageIndex );
				var path = _ShortcutInfo.AuthenticatedUrl ?? GenerateUrl( firstValidPageIndex, _IsCloud );
				_WebView.LoadUrl( path );
			}
			else
			{
				_WebView.LoadUrl( _ShortcutInfo.AuthenticatedUrl ); // Expo is RP9 gen
			}
		}

		/// <summary>
		/// Builds a name such as quaratia_JPEG_&lt;yyyyMMdd_HHmmss&gt;_.jpg from UTC time, in a
		/// QuaratiaCamera folder under the public Pictures directory, creating the folder if
		/// needed.
		/// </summary>
		private static File CreateImageFile()
		{
			var timeStamp = DateTime.UtcNow.ToString( "yyyyMMdd_HHmmss" );
			var imageFileName = "JPEG_" + timeStamp + "_";
			var storageDir = new File( Environment.GetExternalStoragePublicDirectory( Environment.DirectoryPictures ), "QuaratiaCamera" );

			if ( !storageDir.Exists() )
			{
				storageDir.Mkdir();
			}

			return new File( storageDir, "quaratia_" + imageFileName + ".jpg" );
		}


		// Integrating device camera support with the AndroidWebview....
		// https://develop.agiratech.com/xamarin/how-to-create-android-webview-camera-upload.html
		protected override void OnActivityResult( int requestCode, [GeneratedEnum] Result resultCode, Intent data )
		{
			// Handle results from file capture
			if ( requestCode == FILECHOOSER_RESULTCODE )
			{
				// Without a pending callback there is nothing to report, for example after
				// OnDestroy cleared it.
				if ( _PickerUploadMessage == null )
				{
					return;
				}

				// The way backward compatibility is handled, the < 5.0 solution was implemented..
				// 5.0 ref was added here for clarity.

				// https://developer.android.com/reference/android/app/Activity.html#RESULT_OK
				if ( resultCode != Result.Ok )
				{
					// A null answer on cancel lets the WebView close the request and accept a
					// later file input.
					_PickerUploadMessage.OnReceiveValue( null );
				}
				else if ( Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop )
				{
					Uri[] results = WebChromeClient.FileChooserParams.ParseResult( ( int )resultCode, data );
					// A camera capture with EXTRA_OUTPUT returns no data, so ParseResult gives
					// null and the saved photo path is used.
					if ( results == null ) { results = new Uri[] { _PickerCameraPhotoPath }; }
					_PickerUploadMessage.OnReceiveValue( results );
				}
				else
				{
					// The older callback takes a single Uri rather than an array, with the same
					// fallback to the camera path.
					var result = data == null ? _PickerCameraPhotoPath : data.Data;
					_PickerUploadMessage.OnReceiveValue( result );
				}

				_PickerUploadMessage = null;
			}
		}

		protected override void OnPause()
		{
			_WebView?.OnPause();
			base.OnPause();
		}

		protected override void OnResume()
		{
			base.OnResume();
			if ( _WebView != null )
			{
				// Re-applied because the bars may have been shown while the activity was paused.
				if ( _HideStatusBar )
				{
					HideStatusNavBar( _WebView );
				}
				_WebView.OnResume();
			}
		}

		protected override void OnDestroy()
		{
			// Clears the cache and drops the static reference so the next instance starts without
			// this WebView.
			_WebView?.ClearCache( true );
			_WebView = null;
			_PickerUploadMessage = null; // Just in case...

			base.OnDestroy();
		}

		protected override void OnSaveInstanceState( Bundle outState )
		{
			base.OnSaveInstanceState( outState );

			// Nothing is saved until a shortcut has loaded; a recreation before then finds no
			// saved keys and falls back to the intent.
			if ( _ShortcutInfo != null )
			{
				outState.PutString( Resources.GetString( Resource.String.mypref_webview_shortcut ), _ShortcutInfo.Shortcut );
				outState.PutString( Resources.GetString( Resource.String.mypref_webview_targetprototypeid ), _TargetPrototypeId.ToString() );
				outState.PutBoolean( Resources.GetString( Resource.String.mypref_webview_iscloud ), _IsCloud );
				outState.PutBoolean( Resources.GetString( Resource.String.mypref_webview_isexpo ), _IsExpo );
				outState.PutString( Resources.GetString( Resource.String.mypref_webview_url ), _PrototypeUrl );
				outState.PutInt( Resources.GetString( Resource.String.mypref_webview_resourcedirversion ), _ResourceDirVersion );
				// Stored as false so a restored activity does not reset ValdeRo.Started.
				outState.PutBoolean( RECONNECT_VALDERO_KEY, false );
			}
		}

		private void TryCloseCurrentDialog()
		{
			// The reference is cleared only when the dialog was showing.
			if ( _CurrentDialog != null && _CurrentDialog.IsShowing )
			{
				_CurrentDialog.Dismiss();
				_CurrentDialog = null;
			}
		}

		private void SetNaviButtonEnabled( Button button, bool enabled )
		{
			if ( enabled )
			{
				button.Enabled = true;
				// Requires at least one compound drawable on the button; First throws otherwise.
				// Enabled clears the tint, disabled multiplies it with light gray.
				button.GetCompoundDrawables().
						 First( b => b != null ).SetColorFilter( null );
				button.SetTextColor( AndroidController.GetColor( this, Droid.Resource.Color.primaryDark ) );
			}
			else
			{
				button.Enabled = false;
				button.GetCompoundDrawables().
					   First( b => b != null ).SetColorFilter( AndroidController.GetColor( this, Droid.Resource.Color.lightGray ), PorterDuff.Mode.Multiply );
				button.SetTextColor( AndroidController.GetColor( this, Droid.Resource.Color.lightGray ) );
			}
		}

		/// <summary>
		/// Rebuilds the whole dialog on each call from a freshly inflated view, so button states
		/// match the WebView history at that moment.
		/// </summary>
		private void ShowSitemap()
		{
			TryCloseCurrentDialog();

			var view = LayoutInflater.Inflate( Droid.Resource.Layout.dialog_prototype, null );

			var list = view.FindViewById<RecyclerView>( Droid.Resource.Id.recyclerview );
			list.HasFixedSize = true;

			var layoutManager = new LinearLayoutManager( this );
			list.SetLayoutManager( layoutManager );
			list.SetAdapter( _Adapter );

			var back = view.FindViewById<Button>( Droid.Resource.Id.prototype_dialog_back );
			var forward = view.FindViewById<Button>( Droid.Resource.Id.prototype_dialog_forward );
			var refresh = view.FindViewById<ImageButton>( Droid.Resource.Id.prototype_dialog_refresh );

			if ( _WebView != null && _WebView.CanGoBack() )
			{
				SetNaviButtonEnabled( back, true );
				if ( !back.HasOnClickListeners )
				{
					back.Click += ( object sender, EventArgs args ) =>
					{
						// History is checked again on click, since it may have changed while the
						// dialog was open.
						if ( _WebView != null && _WebView.CanGoBack() )
						{
							TryCloseCurrentDialog();
							_WebView.GoBack();
						}
					};
				}
			}
			else
			{
				SetNaviButtonEnabled( back, false );
			}

			if ( _WebView != null && _WebView.CanGoForward() )
			{
				SetNaviButtonEnabled( forward, true );
				if ( !forward.HasOnClickListeners )
				{
					forward.Click += ( object sender, EventArgs args ) =>
					  {
						  if ( _WebView != null && _WebView.CanGoForward() )
						  {
							  TryCloseCurrentDialog();
							  _WebView.GoForward();
						  }
					  };
				}
			}
			else
			{
				SetNaviButtonEnabled( forward, false );
			}

			if ( !refresh.HasOnClickListeners )
			{
				refresh.Click += ( object sender, EventArgs args ) =>
				  {
					  RefreshPrototype();
				  };
			}

			var builder = AndroidController.GetAlertBuilder( this );

			builder.SetNegativeButton( "CANCEL", delegate
			{ } );
			builder.SetPositiveButton( "EXIT PROTOTYPE", delegate
			{
				ExitPrototype();
			} );

			builder.SetView( view );

			if ( !_IsExpo )
			{
				// Scrolls so the selected page sits 5 pixels below the top of the list.
				layoutManager.ScrollToPositionWithOffset( _Adapter.ToBeSelectedPosition, 5 );
			}

			_CurrentDialog = builder.Create();
			var screenWidth = Resources.DisplayMetrics.WidthPixels;

			// On screens 900 pixels wide or less, back and forward show only their icons. For
			// example, a 720-pixel-wide screen shows no text on them.
			if ( screenWidth <= 900 )
			{
				back.Text = "";
				forward.Text = "";
			}

			_CurrentDialog.Show();
		}

		private void SelectItem( Int32 position )
		{
			try
			{
				// Any failure to build or load the page URL leaves the prototype with the same
				// slide-out as exit.
				_WebView.LoadPrototypeUrl( GenerateUrl( position, _IsCloud ) );
			}
			catch ( Exception )
			{
				Finish();
				OverridePendingTransition( Resource.Animation.slide_in_left, Resource.Animation.slide_out_right );
			}
		}

		/// <summary>
		/// Newer-generation prototypes always enter at start.html, and older ones use the adapter's
		/// page for that position. With an authenticated URL the page is resolved against it.
		/// Otherwise a file URL is built under the local HTML folder with the name lower-cased, so
		/// "Home.html" becomes .../home.html.
		/// </summary>
		private static string GenerateUrl( int position, bool isCloud )
		{
			var pageName = IsPreRp9Gen() ? _Adapter.GetUrl( position, isCloud ) : "start.html";

			if ( _ShortcutInfo.AuthenticatedUrl != null )
			{
				return Sitemap.GetCloudUrlForPage( _ShortcutInfo.AuthenticatedUrl, pageName );
			}
			else
			{
				return "file://" + LocalManager.GetHtmlDir( _TargetPrototypeId ) +
					   "/" + pageName.ToLower();
			}
		}

		private static void HideStatusNavBar( View view )
		{
			// ORs the flags into the current value, so flags already set are kept.
			var uiOptions = ( int )view.SystemUiVisibility;
			uiOptions |= ( int )SystemUiFlags.HideNavigation;
			uiOptions |= ( int )SystemUiFlags.Fullscreen;

			// API 19 -- Immersive sticky mode
			uiOptions |= ( int )SystemUiFlags.ImmersiveSticky;

			view.SystemUiVisibility = ( StatusBarVisibility )uiOptions;
		}

		public void RefreshPrototype()
		{
			TryCloseCurrentDialog();

			// Reloads through page JavaScript instead of a new LoadUrl, so the current page and
			// URL stay.
			_WebView?.LoadUrl( "javascript:window.location.reload( true )" );
		}

		public void ExitPrototype()
		{
			_WebView?.ClearCache( true );
			Finish();
			OverridePendingTransition( Resource.Animation.slide_in_left, Resource.Animation.slide_out_right );
		}

		#region IOnItemClickListener
		/// <summary>
		/// Called by the sitemap adapter when a page is tapped: closes the dialog and loads that
		/// page.
		/// </summary>
		public void OnClick( View view, Int32 position )
		{
			TryCloseCurrentDialog();
			SelectItem( position );
		}
		#endregion

		public override void OnBackPressed()
		{
			// Back closes an open dialog first, then steps back in web history, and only then
			// leaves the activity.
			if ( _CurrentDialog != null && _CurrentDialog.IsShowing )
			{
				TryCloseCurrentDialog();
			}
			else if ( _WebView != null && _WebView.CanGoBack() )
			{
				_WebView.GoBack();
			}
			else
			{
				Finish();
				OverridePendingTransition( Resource.Animation.slide_in_left, Resource.Animation.slide_out_right );
			}
		}

		public override void OnConfigurationChanged( Configuration newConfig )
		{
			base.OnConfigurationChanged( newConfig );
			// The activity handles rotation itself, so an open dialog is rebuilt for the new size;
			// ShowSitemap closes the old one first.
			if ( _CurrentDialog != null && _CurrentDialog.IsShowing )
			{
				ShowSitemap();
			}
		}
	}
}
