/*
 * Shows an options screen for one prototype shortcut, built from intent extras holding its name,
 * shortcut, prototype id and, optionally, a username and a status bar flag. A username marks the
 * entry as cloud, which decides which rows are shown and which settings store is read and written.
 * CheckPrototypeSettings runs on create and again on every resume to sync the hide-status-bar
 * checkmark and the offline indicator with saved settings. ToggleStatusBarHide writes changes back
 * to that store. The other rows open PrototypeNavigationActivity or LocalListActivity, open an
 * authenticated URL, or delete the local copy and report a refresh to the caller.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Quaratia.Share.App.Droid.Utilities;
using Model = GalreRo.Model;
using Service = GalreRo.Service;

namespace Quaratia.Share.App.Droid.Activity
{
	[Activity(Label = "PrototypeOptionActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
	public class PrototypeOptionsActivity : Android.App.Activity
	{
		/// <summary>
		/// Mirrors the checkmark's visibility after each toggle and is written into the saved
		/// settings.
		/// </summary>
		private bool _HideStatusBar;
		/// <summary>
		/// True only when a username extra was supplied; it selects the cloud or local settings
		/// store and the rows to show.
		/// </summary>
		private bool _IsCloud;
		private string _Shortcut;
		private string _TargetPrototypeId;
		private string _Name;
		protected override void OnCreate (Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle ?? Intent.Extras);
			SetContentView(Resource.Layout.PrototypeOption);
			//GET
			string name = Intent.Extras.Get (Resources.GetString (Resource.String.local_name_key)).ToString ();
			// Username and hide flag are kept as objects so that their absence can be tested.
			var username = Intent.Extras.Get (Resources.GetString (Resource.String.options_username));
			string targetId = Intent.Extras.Get (Resources.GetString (Resource.String.target_prototype_id)).ToString ();
			string shortcut = Intent.Extras.Get (Resources.GetString (Resource.String.shortcut_key)).ToString ();
			var hide = Intent.Extras.Get (Resources.GetString (Resource.String.status_bar_key));

			_Name = name;
			_Shortcut = shortcut;
			_TargetPrototypeId = targetId;
			// An absent flag means false; a boxed true becomes "True" through ToString, which
			// bool.Parse reads as true.
			_HideStatusBar = hide != null && bool.Parse (hide.ToString ());
			_IsCloud = username != null;
			// The subtitle is the username for cloud entries and "Local" otherwise.
			string subStr = username == null ? "Local" : username.ToString ();


			if (Intent.Extras != null) {
				ActionBar.Title = name;
				ActionBar.Subtitle = subStr;
				ActionBar.SetHomeButtonEnabled (true);
				ActionBar.SetDisplayHomeAsUpEnabled (true);
				ActionBar.SetDisplayShowHomeEnabled (false);
			}

			//Row Events
			FindViewById<Android.Widget.TableRow> (Resource.Id.row_hide_toolbar).Click += (sender, args) => {
				ToggleStatusBarHide();
			};

			FindViewById<Android.Widget.TableRow> (Resource.Id.row_open).Click += (sender, args) => {
				ToggleOpen ();
			};

			FindViewById<Android.Widget.TableRow> (Resource.Id.row_open_in).Click += (sender, args) => {
				ToggleOpenIn ();
			};

			//checks if prototype is offline or not
			CheckPrototypeSettings ();

			//Set Views up for whether cloud or local
			if (!_IsCloud) {
				// Local entries cannot be opened in another app or downloaded, and only they get a
				// delete handler, so a cloud entry's delete row never acts.
				FindViewById<Android.Widget.TableRow> (Resource.Id.row_open_in).Visibility = Android.Views.ViewStates.Gone;
				FindViewById<Android.Views.View> (Resource.Id.line2).Visibility = Android.Views.ViewStates.Gone;
				FindViewById<Android.Widget.TableRow> (Resource.Id.row_download).Visibility = Android.Views.ViewStates.Gone;
				FindViewById<Android.Widget.TableRow> (Resource.Id.row_delete).Click += (sender, args) => {
					ToggleDelete ();
				};
			} else {
				FindViewById<Android.Widget.TableRow> (Resource.Id.row_make_offline).Visibility = Android.Views.ViewStates.Gone;
				FindViewById<Android.Widget.TableRow> (Resource.Id.row_delete).Visibility = Android.Views.ViewStates.Gone;
				FindViewById<Android.Views.View> (Resource.Id.line3).Visibility = Android.Views.ViewStates.Gone;
			}
		}

		//Make back button go to previous view
		public override void OnBackPressed()
		{
			base.OnBackPressed ();
			// Plays the reverse of the right_to_left/slide_to_left transition used when this
			// screen or its children are opened.
			OverridePendingTransition (Resource.Animation.slide_from_left, Resource.Animation.left_to_right_back);
		}

		public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
		{
			var id = item.ItemId;
			// The action bar's up button takes the same path as Back, so it gets the same
			// animation.
			if (id == Android.Resource.Id.Home)
			{
				OnBackPressed ();
				return true;
			}

			return base.OnOptionsItemSelected (item);
		}


		protected override void OnResume ()
		{
			base.OnResume ();
			// A cloud screen closes if the user logged out while it was hidden; Finish does not
			// return, so the settings check below still runs.
			if (!Service.ValdeRo.IsLoggedIn && _IsCloud)
				Finish ();
			CheckPrototypeSettings ();
		}
		//check if prototype is offline, if so update cell to show it has bneen made offline.
		public void CheckPrototypeSettings(){
			// For a cloud entry, a non-null local settings record here means an offline copy
			// exists; the variable is then replaced by cloud settings before the checkbox is read.
			Model.ShortcutSettings settings = Model.LocalData.LoadLocalSettings(Guid.Parse(_TargetPrototypeId));
			if (_IsCloud) {
				var row = FindViewById<Android.Widget.TableRow> (Resource.Id.row_download);
				// Guards against adding a second click handler, because this method runs on every
				// resume. Subscribing makes the row clickable, so it comes first.
				if (!row.HasOnClickListeners)
					row.Click += (sender, args) => {
						ToggleDownload ();
					};

				if (settings != null) {
					var textView = FindViewById<Android.Widget.TextView> (Resource.Id.downloadList3);
					textView.Text = Resources.GetString (Resource.String.indicator_offline_made);
					textView.SetTextColor (Resources.GetColor (Resource.Color.DownloadedGreen));
					row.Background = Resources.GetDrawable (Resource.Color.White);
					// Once the copy is marked offline, the row stops taking clicks, so
					// ToggleDownload cannot be triggered from it.
					row.Clickable = false;
				}

				settings = Model.LocalData.LoadCloudSettings (_Shortcut);
			}

			// The checkmark reflects local settings for local entries and cloud settings for cloud
			// entries.
			FindViewById<Android.Widget.ImageView> (Resource.Id.hide_checkbox)
				.Visibility = settings.HideStatusBar ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
		}

		//Toggle checkbox for option, save event.
		public void ToggleStatusBarHide()
		{
			Android.Widget.ImageView checkbox = FindViewById<Android.Widget.ImageView> (Resource.Id.hide_checkbox);
			// Visibility stands in for the checked state: Visible becomes Gone, which saves
			// HideStatusBar as false.
			checkbox.Visibility = (checkbox.Visibility == Android.Views.ViewStates.Visible) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
			_HideStatusBar= checkbox.Visibility == Android.Views.ViewStates.Visible;
			if (_IsCloud) {
				// The settings are loaded, changed and saved, so their other fields are kept.
				Model.ShortcutSettings hideSettings = Model.LocalData.LoadCloudSettings(_Shortcut);
				hideSettings.HideStatusBar = _HideStatusBar;
				Model.LocalData.Save (hideSettings);
			} else {
				Model.LocalShortcutSettings localHideSettings = Model.LocalData.LoadLocalSettings(Guid.Parse(_TargetPrototypeId));
				localHideSettings.HideStatusBar = _HideStatusBar;
				Model.LocalData.Save (localHideSettings);
			}
		}

		//Open prototype, clear out start/end of activity animations
		public void ToggleOpen()
		{
			Android.Widget.Toast.MakeText (this, _Name + " Opening...", Android.Widget.ToastLength.Short).Show();
			var intent = new Intent (this, typeof(PrototypeNavigationActivity));
			intent.PutExtra (Resources.GetString (Resource.String.shortcut_key), _Shortcut);
			intent.PutExtra (Resources.GetString (Resource.String.target_prototype_id), _TargetPrototypeId);
			intent.PutExtra (Resources.GetString (Resource.String.local_name_key), _Name);
			// The cloud flag goes with the other identifiers so that the navigation screen knows
			// which source the prototype came from.
			intent.PutExtra(Resources.GetString(Resource.String.is_cloud), _IsCloud);
			StartActivity (intent);
			OverridePendingTransition (Resource.Animation.right_to_left, Resource.Animation.slide_to_left);
		}

		//Open a url at the application/website level of the file.
		public async void ToggleOpenIn(){
			try
			{
				// Because this method is async void, any failure in the lookup or the launch is
				// handled in the catch below, which routes it to NetworkErrorLogout.
				var resp = await Service.ValdeRo.GetShortcutInfo (_Shortcut);
				var str = resp.AuthenticatedUrl;
				// Whatever app handles ACTION_VIEW for the authenticated URL opens it.
				Intent i = new Intent (Android.Content.Intent.ActionView, Android.Net.Uri.Parse (str));
				StartActivity (i);
			}catch (Exception e)
			{
				LogOut.NetworkErrorLogout(e, this);
			}
		}
		//Delete prototype
		public void ToggleDelete()
		{
			LocalPrototypeManager.Delete (Guid.Parse (_TargetPrototypeId));
			var intent = new Intent ();
			// The adapter opens this screen with StartActivityForResult, so Ok plus
			// need_notify_refresh tells the list to reload after the deletion.
			intent.PutExtra(Resources.GetString(Resource.String.need_notify_refresh), true);
			SetResult (Result.Ok, intent);
			Finish ();
			OverridePendingTransition (Resource.Animation.slide_from_left, Resource.Animation.left_to_right_back);
		}
		//Select download option, load up LocalList activity.
		public void ToggleDownload()
		{
			var intent = new Intent (this, typeof(LocalListActivity));
			intent.PutExtra (Resources.GetString (Resource.String.local_name_key), _Name);
			intent.PutExtra (Resources.GetString (Resource.String.shortcut_key), _Shortcut);
			intent.PutExtra (Resources.GetString (Resource.String.target_prototype_id), _TargetPrototypeId);
			// Passes this activity's Java class name so that LocalListActivity can tell where it
			// was opened from.
			intent.PutExtra (Resources.GetString (Resource.String.past_activity_key), this.Class.ToString());
			StartActivity (intent);
			OverridePendingTransition (Resource.Animation.right_to_left, Resource.Animation.slide_to_left);
		}
	}
}
