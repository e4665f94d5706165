/*
 * Shows a portrait-only, swipeable four-page help walkthrough with a row of indicator dots and a
 * next button. OnCreate reads a first-time flag from the saved state or the launching intent and
 * builds the pager and dots. Page changes update the dots and the button. In the first-time case,
 * the button on the last page turns off the help flag and opens ValdeRoActivity; otherwise it only
 * closes the walkthrough.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;

using Quaratia.Share.App.Droid.Fragment;
using Quaratia.Share.App.Droid.Utilities;

using GalreRo.Dependency;

namespace Quaratia.Share.App.Droid.Activity
{
	[Activity(
	Label = "WalkthroughActivity",
	ScreenOrientation = ScreenOrientation.Portrait,
	ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class WalkthroughActivity : FragmentActivity
	{
		/// <summary>
		/// Sets both the adapter's page count and the number of indicator dots, so the two always
		/// match.
		/// </summary>
		private const int PAGER_NUM = 4;

		private ViewPager _Pager;
		private PagerAdapter _PagerAdapter;

		/// <summary>
		/// Key for the flag that chooses between launching ValdeRoActivity and simply finishing. It
		/// is saved on recreation under the same name.
		/// </summary>
		public const string FIRST_TIME = "start_new_valderoactivity";
		private bool _StartNewActivity;

		protected override void OnCreate( Bundle savedInstanceState )
		{
			RequestWindowFeature( WindowFeatures.NoTitle );
			base.OnCreate( savedInstanceState );
			SetContentView( Droid.Resource.Layout.activity_walkthrough );

			// No null check here: either a saved state or intent extras must be present, or
			// GetBoolean throws. A missing key reads as false.
			var extras = ( savedInstanceState ?? Intent.Extras );
			_StartNewActivity = extras.GetBoolean( FIRST_TIME );

			_Pager = FindViewById<ViewPager>( Quaratia.Share.App.Droid.Resource.Id.pager );
			_PagerAdapter = new WalkthroughPagerAdapter( SupportFragmentManager );
			_Pager.Adapter = _PagerAdapter;
			_Pager.PageSelected += Pager_PageSelected;

			var layout = FindViewById<LinearLayout>( Quaratia.Share.App.Droid.Resource.Id.indicators );
			var buttonSize = Resources.GetDimensionPixelSize( Droid.Resource.Dimension.walkthrough_indicator_size );

			for ( int i = 0; i < PAGER_NUM; ++i )
			{
				var indicator = new Button( this );
				var lparams = new LinearLayout.LayoutParams( buttonSize, buttonSize );
				indicator.LayoutParameters = lparams;
				// The pressed state marks the current page, and only the first dot starts pressed.
				indicator.Pressed = i == 0;
				indicator.SetBackgroundResource( Quaratia.Share.App.Droid.Resource.Drawable.indicator_fragment );
				AndroidController.UpdateViewMargins( indicator, buttonSize, 0, buttonSize, 0 );
				layout.AddView( indicator );
			}

			var next = FindViewById<TextView>( Droid.Resource.Id.button_next );
			if ( !next.HasOnClickListeners )
			{
				next.Click += ( object sender, System.EventArgs args ) =>
				  {
					  // First-time run: turns off the help flag, then starts ValdeRoActivity
					  // without reconnecting ValdeRo.
					  if ( _StartNewActivity )
					  {
						  Xamarin.Forms.DependencyService.Get<ISettingsStore>().SetShouldShowHelp( false );
						  var intent = new Intent( this, typeof( ValdeRoActivity ) );
						  intent.PutExtra( AxActivity.RECONNECT_VALDERO_KEY, false );
						  StartActivity( intent );
						  OverridePendingTransition( Resource.Animation.fade_in, Resource.Animation.fade_out );
					  }
					  else
					  {
						  Finish();
					  }
				  };
			}
		}


		protected override void OnSaveInstanceState( Bundle outState )
		{
			base.OnSaveInstanceState( outState );
			// Kept so a recreated walkthrough takes the same branch when next is pressed.
			outState.PutBoolean( FIRST_TIME, _StartNewActivity );
		}

		private void Pager_PageSelected( object sender, ViewPager.PageSelectedEventArgs pageSelectedEventArgs )
		{
			var layout = FindViewById<LinearLayout>( Quaratia.Share.App.Droid.Resource.Id.indicators );
			// Relies on the indicator layout holding only the PAGER_NUM dots added in OnCreate, in
			// page order.
			for ( int i = 0; i < PAGER_NUM; ++i )
			{
				var button = (Button)layout.GetChildAt( i );
				button.Pressed = i == _Pager.CurrentItem;
			}

			var next = FindViewById<TextView>( Droid.Resource.Id.button_next );
			// Index 3 is the last page (PAGER_NUM - 1), where the button changes to a styled "get
			// started" button. Every other page resets the text and clears the background.
			if ( _Pager.CurrentItem == 3 )
			{
				next.Text = GetString( Droid.Resource.String.get_started );
				next.Background = Android.Support.V4.Content.ContextCompat.GetDrawable( this, Droid.Resource.Drawable.getstarted_button );
			}
			else
			{
				next.Text = GetString( Droid.Resource.String.button_next );
				next.Background = null;
			}
		}

		public override void OnBackPressed()
		{
			// Back steps to the previous page, and leaves the activity only from the first page.
			if ( _Pager.CurrentItem == 0 )
			{
				base.OnBackPressed();
			}
			else
			{
				_Pager.SetCurrentItem( _Pager.CurrentItem - 1, true );
			}
		}

		private class WalkthroughPagerAdapter : FragmentStatePagerAdapter
		{
			public WalkthroughPagerAdapter( Android.Support.V4.App.FragmentManager fm ) : base( fm ) { }

			public override int Count
			{
				get { return PAGER_NUM; }
			}

			public override Android.Support.V4.App.Fragment GetItem( int position )
			{
				// Creates a new fragment for each requested position; the state adapter handles
				// keeping and dropping pages.
				return new WalkThroughFragment( position );
			}
		}
	}
}
