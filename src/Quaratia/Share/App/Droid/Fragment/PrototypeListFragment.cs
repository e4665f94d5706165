/*
 * Abstract base fragment that hosts a ListView and loads its contents through the subclass's
 * LoadWorkspace. When the activity is created it sets up the toolbar through InitToolbar, shows a
 * blocking progress dialog and starts the first load. Later loads come from a swipe-to-refresh
 * gesture, without a dialog, or from NotifyRefresh, with a dialog. Every load first waits for
 * service startup and logs the user out instead of loading when the service says so. Per-row
 * download progress is passed on to the adapter only while the fragment is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Database;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Quaratia.Share.App.Droid.Adapter;
using Quaratia.Share.App.Droid.Activity;
using Quaratia.Share.App.Droid.Utilities;
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Resources;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using IO = System.IO;
using Android.Graphics;
using Android.Animation;
using Android.Runtime;

namespace Quaratia.Share.App.Droid.Fragment
{
	public abstract class PrototypeListFragment : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Public because ValdeRoListAdapter reads it to find visible rows.
		/// </summary>
		public ListView MyList;
		private SwipeRefreshLayout _MyRefresher;
		public readonly List<int> DisabledPositions = new List<int>();

		/// <summary>
		/// Assigned by subclasses; it may still be null, which RefreshListRow allows for.
		/// </summary>
		protected ValdeRoListAdapter Adapter { get; set; }

		/// <summary>
		/// Throws InvalidCastException if the host activity is not a ValdeRoActivity.
		/// </summary>
		public ValdeRoActivity MyActivity => (ValdeRoActivity) Activity;
		protected Android.Support.V7.App.ActionBar _MyToolbar => MyActivity.SupportActionBar;

		protected FileSystemEntry CurrentFolderEntry { get; set; }
		protected FileSystemEntry CurrentFilesystemEntry { get; set; }

		protected abstract void InitToolbar(TextView toolbarTitle);
		protected abstract void LoadWorkspace(ProgressDialog dialog = null, bool forceRefresh = true);

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_list, container, false);
			MyList = view.FindViewById<ListView>(Resource.Id.listView);
			// The empty footer has no Tag, which RefreshRow relies on to skip it.
			MyList.AddFooterView(new View(view.Context));
			return view;
		}

		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			var toolbar = Activity.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			var toolbarTitle = toolbar.FindViewById<TextView>(Resource.Id.action_bar_title);
			InitToolbar(toolbarTitle);

			var dialog = ProgressDialog.Show(Activity, "", "Loading...", true);
			// The first load passes forceRefresh false, while swipe refresh and NotifyRefresh pass
			// true.
			CheckPermissionAndLoad(dialog, false);

			// The refresher is looked up in the activity, not in this fragment's view.
			_MyRefresher = Activity.FindViewById<SwipeRefreshLayout>(Resource.Id.viewDocumentationRefresher);
			_MyRefresher.SetColorSchemeResources(Resource.Color.refresherCircle1, Resource.Color.refresherCircle2, Resource.Color.refresherCircle3, Resource.Color.maroonCharcoal_light);
			_MyRefresher.Refresh += (o, args) =>
			{
				CheckPermissionAndLoad(null, true);
				// CheckPermissionAndLoad is async void and returns at its first pending await, so
				// the spinner stops before loading has finished.
				_MyRefresher.Refreshing = false;
			};
		}

		private async void CheckPermissionAndLoad(ProgressDialog dialog = null, bool forceRefresh = true)
		{
			// ShouldLogout is read only after startup completes, because it depends on a server
			// response.
			await GalreRo.Service.ValdeRo.WaitForStartup();
			// This can't happen in ShouldLogout() because we need to have gotten a register response from the server at least once
			// to know what the enterprise registration status is
			if (GalreRo.Service.ValdeRo.ShouldLogout)
			{
				// On logout the workspace is not loaded, and the dialog passed in is not handed to
				// LoadWorkspace.
				await LogOut.AuthenticateErrorLogout(Resources.GetString(Resource.String.permission_error_desc), Activity);
			}
			else
			{
				LoadWorkspace(dialog, forceRefresh);
			}
		}

		public void NotifyRefresh()
		{
			if (IsVisible)
			{ // Second check to make sure this fragment is actually visible (available)
				var dialog = ProgressDialog.Show(Activity, "", "Loading...", true);
				CheckPermissionAndLoad(dialog, true);
			}
		}

		/// <summary>
		/// Refresh a single row of the list
		/// </summary>
		public void RefreshListRow(string shortcut, int progress = -1)
		{
			if (!IsVisible)
			{ // Second check to make sure this fragment is actually visible (available)
				return;
			}
			Adapter?.RefreshRow(shortcut, progress);
		}

		protected void UpdateEmptyMessage(bool visible, string message)
		{
			if (Activity == null)
			{
				return;
			}
			// The empty-message view belongs to the activity layout, not to this fragment's view.
			var messageBox = Activity.FindViewById<TextView>(Resource.Id.emptyMessage);
			if (visible)
			{
				messageBox.Visibility = ViewStates.Visible;
				messageBox.Text = message;
			}
			else
			{
				messageBox.Visibility = ViewStates.Gone;
			}
		}
	}
}
