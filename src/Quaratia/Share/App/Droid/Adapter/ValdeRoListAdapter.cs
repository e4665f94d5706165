/*
 * Abstract base for ListView adapters that show IShortcut entries inside a PrototypeListFragment,
 * with subclasses supplying GetView and IsCloud. Items is the data source: Count, GetEntry and the
 * position-based ids all read it by index. Each row view keeps a ListItemViewHolder in its Tag,
 * and RefreshRow uses the holder's Shortcut to find the visible row for a download. It then
 * switches that row's progress bar between indeterminate and determinate, or rebuilds the row once
 * the download is done. The settings button opens an info dialog for the tapped entry, replacing
 * any dialog already shown under the same tag.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Quaratia.Share.App.Droid.Activity;
using Quaratia.Share.App.Droid.Fragment;

using System;
using System.Collections.Generic;
using System.Linq;
using Android.Database;
using Android.Gestures;
using Quaratia.Share.App.Droid.Utilities;
using GalreRo.Model;
using Quaratia.Share.App.Droid.Resources;
using Android.Views.Animations;
using Android.Support.V4.App;

namespace Quaratia.Share.App.Droid.Adapter
{
	public abstract class ValdeRoListAdapter : BaseAdapter	{
		public class ActiveRelease
		{
			public View Row;
			public long MillisecondsHeld;
			public bool CancelReleasePopup;
			public bool OpenedSubmenu;
		}

		/// <summary>
		/// Derives from Java.Lang.Object so it can be stored in a View's Tag; Shortcut is the key
		/// RefreshRow matches on.
		/// </summary>
		public class ListItemViewHolder : Java.Lang.Object
		{
			public string Shortcut;
			public TextView Name;
			public TextView Number;
			public ImageView Icon;
			public TextView Date;
			public FrameLayout SettingsMenu;
			public RelativeLayout ProgressLayout;
			public ProgressBar ProgressBar;
			public ImageView DownloadArrow;
		}

		protected const int FOLDER_TYPE = 0, FILE_TYPE = 1;
		public const int PROGRESS_MAX = 120;
		public const string DIALOG_ID = "info_dialog";
		/// <summary>
		/// Count and GetEntry read this enumerable each time they are called, so it should not
		/// change while the list is displayed.
		/// </summary>
		public IEnumerable<IShortcut> Items { get; set; }
		protected readonly PrototypeListFragment ListFragment;
		private ListView MyList => ListFragment.MyList;
		protected ValdeRoActivity _Context => ListFragment.MyActivity;

		protected ValdeRoListAdapter(PrototypeListFragment listFragment)
		{
			ListFragment = listFragment;
		}

		protected abstract bool IsCloud { get; }
		public IShortcut GetEntry(int position)
		{
			return Items.ElementAt(position);
		}

		public abstract override View GetView(int position, View convertView, ViewGroup parent);

		public override Java.Lang.Object GetItem(int position)
		{
			// Entries are read through GetEntry instead; the ListView gets null here.
			return null;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>
		/// A null Items gives an empty list instead of an exception.
		/// </summary>
		public override int Count => Items?.Count() ?? 0;

		protected void OpenSettingsActivity(object sender, EventArgs e)
		{
			var settingsButton = (FrameLayout)sender;
			// The settings button's Tag must hold the row position as a boxed int, or the cast
			// throws.
			var entry = GetEntry((int)settingsButton.Tag);
			var prev = _Context.SupportFragmentManager.FindFragmentByTag(DIALOG_ID);
			// Removing any earlier dialog first keeps at most one dialog under DIALOG_ID.
			if (prev != null)
			{
				var ft = _Context.SupportFragmentManager.BeginTransaction();
				ft.Remove(prev);
				ft.Commit();
			}
			// The last argument tells the dialog whether this adapter is a CloudListAdapter.
			var newFragment = new InfoDialogFragment(ListFragment, entry, this is CloudListAdapter);
			newFragment.Show(_Context.SupportFragmentManager, DIALOG_ID);
		}

		/// <summary>
		/// Refreshes a single row in the list
		/// </summary>
		/// <param name="shortcut">The shortcut of the row to refresh</param>
		/// <param name="progress">The progress for this row. 0 is considered indeterminate</param>
		public bool RefreshRow(string shortcut, int progress = -1)
		{
			if (Items == null)
			{
				return false;
			}
			// Only visible rows are searched; GetChildAt counts from the first visible row, so
			// with firstVisible 10, position 12 is child 2.
			var firstVisible = MyList.FirstVisiblePosition;
			var lastVisible = MyList.LastVisiblePosition;
			for (var i = firstVisible; i <= lastVisible; ++i)
			{
				var row = MyList.GetChildAt(i - firstVisible);
				// The fragment's footer view has no Tag, so its holder is null and it is skipped.
				var holder = (ListItemViewHolder)row.Tag;
				if (holder != null && holder.Shortcut == shortcut)
				{
					// 0 means indeterminate, a positive value is a determinate amount, and a
					// negative value (the default -1) means finished, which rebuilds the row by
					// reusing it as convertView.
					if (progress == 0)
					{
						SetProgressIndeterminate(holder, true);
					}
					else if (progress > 0)
					{
						SetProgressIndeterminate(holder, false);
						holder.ProgressBar.Progress = progress;
					}
					else
					{ // Done downloading. Refresh whole row view
						GetView(i, row, MyList);
					}
					return true;
				}
			}
			return false;
		}

		protected static void SetProgressIndeterminate(ListItemViewHolder holder, bool indeterminate)
		{
			if (holder.ProgressBar.Indeterminate != indeterminate)
			{ // This can change the value of the progress bar, so only do it if needed
				holder.ProgressBar.Indeterminate = indeterminate;
				// The download arrow is hidden while the bar is indeterminate and shown again when
				// it becomes determinate.
				holder.DownloadArrow.Visibility = indeterminate ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		public void OnBackPressed()
		{
			_Context.OnBackPressed();
			// Replaces the default exit animation with a fade-in and slide-out-bottom pair.
			_Context.OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_slide_out_bottom);
		}
	}
}
