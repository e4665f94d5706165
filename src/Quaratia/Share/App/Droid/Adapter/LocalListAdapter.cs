/*
 * Binds a list of LocalShortcutSettings to LocalListRow views, styling each row by the prototype's
 * state in LocalPrototypeManager. A finished copy gets an options icon that opens
 * PrototypeOptionsActivity for a result. An active download or unzip shows progress and is
 * reattached to this adapter and the LocalListActivity. When neither holds outside download mode,
 * the entry is deleted and the activity refreshed. _IsLocal and _ViewItems are arrays indexed by
 * position, filled in GetView and read by IsPrototypeLocal and GetLocalRowView.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Quaratia.Share.App.Droid.Activity;
using Quaratia.Share.App.Droid.Utilities;
using GalreRo.Model;
using Java.Lang;
using Model = GalreRo.Model;
using Object = Java.Lang.Object;

namespace Quaratia.Share.App.Droid.Adapter
{
	//Adapter for Local List
	public class LocalListAdapter :BaseAdapter
	{
		private readonly Android.App.Activity _Context;
		private readonly IList<Model.LocalShortcutSettings> _Items;
		private readonly IList<LinearLayout> _ViewItems;
		private readonly IList<bool> _IsLocal;
		private readonly bool _IsDownload;
		private readonly List<EventHandler> _OptionMenuEvents;

		/// <summary>
		/// This overload leaves _Items null, so Count is zero and no rows are drawn.
		/// </summary>
		public LocalListAdapter (Android.App.Activity context)
		{
			_Context = context;
		}

		//Initialization, if is download then clicking on a layout will begin download
		public LocalListAdapter(Android.App.Activity context, IEnumerable<Model.LocalShortcutSettings> items, bool isDownload = false){
			_Context = context;
			// If items is not an IList, _Items is null and the list shows as empty.
			_Items = items as IList<Model.LocalShortcutSettings>;
			// Both arrays are sized once from the item count, so positions must stay below the
			// count given here.
			_ViewItems = new LinearLayout[items.Count()];
			_IsLocal = new bool[items.Count()];
			_IsDownload = isDownload;
			_OptionMenuEvents = new List<EventHandler> ();
		}
			
		//sets variable to grab settings of prototype shortcut.
		public Model.LocalShortcutSettings GetLocalEntry(int position){
			return _Items [position];
		}
		//Standard Overrides
		public override Object GetItem (int position)
		{
			// Items are not exposed as Java objects; callers use GetLocalEntry for the typed
			// record.
			return null;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override int Count {
			get {
				return _Items != null ? _Items.Count : 0;
			}
		}

		//For each row in list, gets the corresponding view layout and properly sets events
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var item = _Items [position];
			// Reuses the recycled row when Android supplies one; otherwise it inflates a new one
			// without attaching it to the parent.
			var view = (convertView ?? _Context.LayoutInflater.Inflate(Resource.Layout.LocalListRow, parent, false)) as LinearLayout;
			var name = view.FindViewById<TextView> (Resource.Id.localListRowName);
			var indicator = view.FindViewById<TextView> (Resource.Id.localListRowDate);
			var progress = view.FindViewById<ProgressBar> (Resource.Id.progressBar);
			var options = view.FindViewById<ImageView> (Resource.Id.localListRowOptions);
			name.SetText (item.Name, TextView.BufferType.Normal);

			//If Prototype exists, means it is downloaded and actually made offline
			if (Directory.Exists(LocalPrototypeManager.GetHtmlDir(item.TargetPrototypeId)) && !LocalPrototypeManager.IsPrototypeDownloading(item.TargetPrototypeId) && !LocalPrototypeManager.IsPrototypeUnzipping(item.TargetPrototypeId) )
			{
				//set properties
				view.Background = _Context.Resources.GetDrawable (Resource.Drawable.design_cell);

				RelativeLayout.LayoutParams layoutParams = name.LayoutParameters as RelativeLayout.LayoutParams;
				//Shift layout to the left by one. to show the options menu in the right location
				if (layoutParams != null) {
					layoutParams.RemoveRule (LayoutRules.LeftOf);
					// Anchors the name's right edge to the options icon, so the text stops before
					// the icon that this branch makes visible.
					layoutParams.AddRule (LayoutRules.LeftOf, Resource.Id.localListRowOptions);
					name.LayoutParameters = layoutParams;
				}
				indicator.Visibility = ViewStates.Gone;
				progress.Visibility = ViewStates.Gone;
				options.Visibility = ViewStates.Visible;
				options.Clickable = true;
				_IsLocal [position] = true;
				//Remove any on click events that might exist, there will be just one.
				foreach (var e in _OptionMenuEvents) {
					// Removes every handler this adapter has recorded, so that a recycled view
					// cannot open another row's settings.
					options.Click -= e;
				}
				//Add onclick events
				if (!options.HasOnClickListeners) {
					EventHandler handler = delegate {
						// The handler captures this binding's item and position.
						OpenSettingsActivity(item, position);
					};
					if (!_OptionMenuEvents.Contains(handler))
						_OptionMenuEvents.Add (handler);
					
					options.Click += handler;
				}

			}
			else {
				view.SetBackgroundColor (_Context.Resources.GetColor (Resource.Color.White));
				indicator.Visibility = ViewStates.Visible;
				progress.Visibility = ViewStates.Visible;
				options.Visibility = ViewStates.Gone;
				options.Clickable = false;
				_IsLocal [position] = false;
				// A value of -1 is treated as no download in progress.
				var progPercent = LocalPrototypeManager.GetDownloadProgress (item.TargetPrototypeId);
				if (progPercent != -1) {
					indicator.Text = _Context.Resources.GetString (Resource.String.indicator_offline_is_downloading);
					progress.Progress = progPercent;
					// _Context is cast to LocalListActivity here and below, so these branches need
					// the adapter to be hosted by that activity.
					LocalPrototypeManager.ReconnectDownload (LocalData.LoadLocalSettings (item.TargetPrototypeId), this, (LocalListActivity)_Context);
				}
				else if (LocalPrototypeManager.IsPrototypeUnzipping (item.TargetPrototypeId)) {
					indicator.Text = _Context.Resources.GetString (Resource.String.indicator_offline_is_unzipping);
					// Unzipping follows a completed download, so the bar is shown full.
					progress.Progress = 100;
					LocalPrototypeManager.ReconnectUnzipping (LocalData.LoadLocalSettings (item.TargetPrototypeId), this, (LocalListActivity)_Context);
				}
				else
				{
					if(!_IsDownload)
					{
						// In download mode an entry with no files is kept so that a download can
						// start; otherwise it is removed and the list reloaded.
						LocalData.DeleteLocalPrototype (item.TargetPrototypeId);
						((LocalListActivity)_Context).NotifyRefresh ();
					}
				}
					
			}

			if (_ViewItems [position] != null)
				_ViewItems [position] = view;
			// A recycled view no longer shows the row it was drawn for.
			var oldPosition = _ViewItems.IndexOf (view);
			if (oldPosition >= 0)
				_ViewItems [oldPosition] = null;
			// Example: a view first drawn at position 2 and recycled for position 9 has slot 2
			// cleared and is stored in slot 9, so only rows on screen have a view.
			_ViewItems [position] = view;

			return view;
		}

		public LinearLayout GetLocalRowView(Model.LocalShortcutSettings row){
			if (_Items == null)
				return null;
			for (int i = 0; i < _Items.Count; i++) {
				var item = _Items [i];
				// Matches on name, shortcut and target id, and returns null for a row that is not
				// currently bound to a view.
				if (item.Name == row.Name &&
				   item.Shortcut == row.Shortcut &&
				   item.TargetPrototypeId == row.TargetPrototypeId)
					return _ViewItems [i];
			}
			return null;
		}

		public bool IsPrototypeLocal(Model.LocalShortcutSettings item){
			int i = 0;
			for (; i < _Items.Count (); i++) {
				// Looks up the item with == against the stored list entries.
				if (_Items [i] == item)
					break;
			}
			// An item that is not found counts as not local.
			return (i < _Items.Count () && _IsLocal [i]);
		}
		//Start for options menu for prototype
		public void OpenSettingsActivity(Model.LocalShortcutSettings item, int position)
		{
			// Taps are ignored unless the row was in the finished state when it was last bound.
			if (!IsPrototypeLocal (item))
				return;
			// The status bar flag comes from cloud settings for this shortcut. No username extra
			// is sent, so PrototypeOptionsActivity treats the entry as local.
			var cloudSettings = Model.LocalData.LoadCloudSettings (item.Shortcut);
			var intent = new Intent (_Context, typeof(PrototypeOptionsActivity));
			intent.PutExtra (_Context.Resources.GetString(Resource.String.local_name_key), item.Name);
			intent.PutExtra (_Context.Resources.GetString(Resource.String.target_prototype_id), item.TargetPrototypeId.ToString());
			intent.PutExtra (_Context.Resources.GetString(Resource.String.shortcut_key), item.Shortcut);
			intent.PutExtra (_Context.Resources.GetString(Resource.String.status_bar_key), cloudSettings.HideStatusBar);
			// A delete in the options screen returns Ok under CHECK_IF_DELETE with a refresh flag.
			_Context.StartActivityForResult (intent, LocalListActivity.CHECK_IF_DELETE);
			_Context.OverridePendingTransition (Resource.Animation.right_to_left,Resource.Animation.slide_to_left);
		}
	}
}
