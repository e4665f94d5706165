/*
 * Binds local prototype settings to list rows with a single layout, showing each row's download or
 * unzip progress. Rows that are not ready are disabled, and their positions are recorded in the
 * fragment's DisabledPositions so IsEnabled can block their clicks. While binding, rows whose
 * download or unzip is still running are reattached to the list fragment, and leftover settings
 * with errors or missing files are deleted, followed by a list refresh.
 */
using Android.Views;
using Android.Widget;
using GalreRo;
using GalreRo.Model;
using Quaratia.Share.App.Droid.Adapter;
using Quaratia.Share.App.Droid.Utilities;
using System.Collections.Generic;
using System.IO;
using Android.Support.V7.Widget;
using System;
using File = Java.IO.File;

namespace Quaratia.Share.App.Droid.Fragment
{
    public class LocalListAdapter : ValdeRoListAdapter
    {
        /// <summary>
        /// There is only one layout, so GetItemViewType always returns the single value 1.
        /// </summary>
        public override int ViewTypeCount => 1;

        protected override bool IsCloud => false;

        public override int GetItemViewType(int position)
        {
            return 1;
        }

        /// <summary>
        /// The adapter casts ListFragment to LocalPrototypeListFragment when reconnecting, so it
        /// has to be built by that fragment type.
        /// </summary>
        public LocalListAdapter(PrototypeListFragment listFragment, IList<LocalShortcutSettings> items) : base(listFragment)
        {
            Items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        { 
            var curLocal = GetEntry(position);
            ListItemViewHolder holder;
            //Viewable prototype view
            if (convertView?.Tag == null) //Create
            {
                convertView = _Context.LayoutInflater.Inflate(Resource.Layout.listitem_settings, parent, false);
                holder = new ListItemViewHolder
                {
                    Name = convertView.FindViewById<TextView>(Resource.Id.localName),
                    ProgressLayout = convertView.FindViewById<RelativeLayout>(Resource.Id.progressLayout),
                    ProgressBar = convertView.FindViewById<ProgressBar>(Resource.Id.progressBar),
                    DownloadArrow = convertView.FindViewById<ImageView>(Resource.Id.downloadArrow),
                    Icon = convertView.FindViewById<ImageView>(Resource.Id.localIcon),
                    Date = convertView.FindViewById<TextView>(Resource.Id.localDate),
                    SettingsMenu = convertView.FindViewById<FrameLayout>(Resource.Id.localSettingsMenuIcon),
                };
                convertView.Tag = holder;
            }
            else
            {
                holder = (ListItemViewHolder)convertView.Tag;
            }
            holder.Name.SetText(curLocal.Name, TextView.BufferType.Normal);
            holder.Date.Text = curLocal.DateString;
            holder.SettingsMenu.Tag = position;
            SetProgressIndeterminate(holder, false);
            if (Directory.Exists(LocalManager.GetHtmlDir(curLocal.TargetPrototypeId)) && !LocalManager.IsPrototypeDownloading(curLocal.TargetPrototypeId) && !LocalManager.IsPrototypeUnzipping(curLocal.TargetPrototypeId))
            {
                // PROGRESS_MAX is the ready value: files are on disk and no download or unzip is running.
                // Only ready rows get the menu handler.
                holder.ProgressBar.Progress = PROGRESS_MAX; 
                if (!holder.SettingsMenu.HasOnClickListeners)
                {
                    holder.SettingsMenu.Click += OpenSettingsActivity;
                }
            }
            else
            {
                holder.ProgressBar.Progress = 0;
                // A value of -1 means no download is tracked for this prototype; any other value
                // is its progress, and the running download is reattached to this list.
                int progress = LocalManager.GetDownloadProgress(curLocal.TargetPrototypeId);
                if (progress != -1)
                {
                    holder.ProgressBar.Progress = progress;
                    LocalPrototypeManager.ReconnectDownload(LocalData.LoadLocalSettings(curLocal.TargetPrototypeId), (LocalPrototypeListFragment)ListFragment); 
                }
                else if (LocalPrototypeManager.ReconnectUnzipping(LocalData.LoadLocalSettings(curLocal.TargetPrototypeId), (LocalPrototypeListFragment)ListFragment))
                {
                    holder.ProgressBar.Progress = 100;
                }
                else
                {
                    var settings = LocalData.LoadLocalSettings(curLocal.TargetPrototypeId);
                    // Settings that have vanished only trigger a refresh; settings with an error
                    // or no HTML directory are deleted first, so the refreshed list drops them.
                    if(settings == null)
                    {
                        ListFragment.NotifyRefresh();
                    }
                    else if (settings.EncounteredError || !Directory.Exists(LocalManager.GetHtmlDir(curLocal.TargetPrototypeId)))
                    {
                        LocalData.DeleteLocalPrototype(curLocal.TargetPrototypeId);
                        ListFragment.NotifyRefresh();
                    }
                }
            }
            // Anything below PROGRESS_MAX (downloading, unzipping or waiting) disables the row; IsEnabled
            // reads the same set.
            if (holder.ProgressBar.Progress < PROGRESS_MAX)
            {
                SetItemViewEnabled(convertView, false);
                ListFragment.DisabledPositions.Add(position);
            }
            else
            {
                SetItemViewEnabled(convertView, true);
                // RemoveAll clears every copy, because repeated binds of a disabled row can add
                // the same position more than once.
                ListFragment.DisabledPositions.RemoveAll(p => p == position);
            }
            // Zero progress means nothing measurable yet, so the bar spins instead of showing an
            // empty fill.
            SetProgressIndeterminate(holder, holder.ProgressBar.Progress == 0);
            holder.Shortcut = curLocal.Shortcut;
            // The shortcut tag is rewritten on every bind, so a recycled progress bar carries its
            // current row's shortcut.
            holder.ProgressBar.Tag = curLocal.Shortcut; 

            return convertView;
        }

        private static void SetItemViewEnabled(View view, bool enabled)
        {
            // The view is touched only when its state changes. Mutate gives the background its own
            // state, so the alpha (100 of 255 when disabled) does not affect other views that
            // share the drawable.
            if(view.Enabled != enabled)
            {
                view.Enabled = enabled;
                view.Background.Mutate().SetAlpha(enabled ? 255 : 100);
            }
        }

        /// <summary>
        /// The list asks this before delivering a click, so rows still downloading or unzipping
        /// never reach the fragment's item-click handler.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            return !ListFragment.DisabledPositions.Contains(position);
        }
    }
}
