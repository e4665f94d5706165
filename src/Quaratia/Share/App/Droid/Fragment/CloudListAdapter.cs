/*
 * Binds cloud folder contents to list rows, using two row layouts: one for folders or file
 * systems, one for viewable prototypes. GetItemViewType and GetView both classify an entry through
 * GetViewTypeForItem, so a recycled view always matches the entry being bound. Each row's widgets
 * are cached in a ListItemViewHolder stored on the view's Tag.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Adapter;
using Java.Lang;
using System.Collections.Generic;

namespace Quaratia.Share.App.Droid.Fragment
{
    public class CloudListAdapter : ValdeRoListAdapter
    {
        public CloudListAdapter(PrototypeListFragment listFragment, IList<FileSystemEntry> items) : base(listFragment)
        {
            Items = items;
        }

        /// <summary>
        /// Android requires every value from GetItemViewType to lie in 0..ViewTypeCount-1; the two
        /// values here are 0 (folder) and 1 (prototype).
        /// </summary>
        public override int ViewTypeCount => 2;

        protected override bool IsCloud => true;

        public override int GetItemViewType(int position)
        {
            return GetViewTypeForItem(GetEntry(position));
        }

        /// <summary>
        /// Folders and file systems map to 0 and everything else to 1, so a non-folder entry always
        /// gets the prototype layout with icon, date and settings menu.
        /// </summary>
        private static int GetViewTypeForItem(IShortcut item)
        {
            if (item.IsFolderOrFilesystem)
            {
                return 0;
            }
            return 1;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var curEntry = (FileSystemEntry)GetEntry(position);
            int viewType = GetViewTypeForItem(curEntry);
            ListItemViewHolder holder;
            // Because the list recycles views only within the same view type, a non-null
            // convertView here already carries a holder of the matching layout, and the cast from
            // Tag holds.
            switch (viewType)
            {
                case 0:
                    //Folder view
                    if (convertView == null)
                    {
                        convertView = _Context.LayoutInflater.Inflate(Resource.Layout.listitem_folder, parent, false);
                        holder = new ListItemViewHolder
                        {
                            Name = convertView.FindViewById<TextView>(Resource.Id.name)
                        };
                    }
                    else
                    {
                        holder = (ListItemViewHolder)convertView.Tag;
                    }
                    holder.Name.SetText(curEntry.Name, TextView.BufferType.Normal);
                    break;
                default:
                    //Viewable prototype view
                    if (convertView == null) //Create
                    {
                        convertView = _Context.LayoutInflater.Inflate(Resource.Layout.listitem_prototype, parent, false);
                        holder = new ListItemViewHolder
                        {
                            Name = convertView.FindViewById<TextView>(Resource.Id.name),
                            Icon = convertView.FindViewById<ImageView>(Resource.Id.icon),
                            Date = convertView.FindViewById<TextView>(Resource.Id.date),
                            SettingsMenu = convertView.FindViewById<FrameLayout>(Resource.Id.settingsMenuIcon)
                        };
                    }
                    else
                    {
                        holder = (ListItemViewHolder)convertView.Tag;
                    }

                    holder.Name.SetText(curEntry.Name, TextView.BufferType.Normal);

                    // Team projects get the team icon and all other entries the person icon.
                    holder.Icon.SetImageResource(curEntry.IsTeamProject ? Resource.Drawable.ic_team : Resource.Drawable.ic_person);

                    holder.Date.Text = curEntry.DateString;

                    // The tag is rewritten on every bind, so a recycled row's settings icon
                    // carries its current position rather than the one it was first created for.
                    holder.SettingsMenu.Tag = position;

                    // Recycled rows already have the handler, so this check stops a second
                    // subscription from being added each time the row is rebound.
                    if (!holder.SettingsMenu.HasOnClickListeners)
                    {
                        holder.SettingsMenu.Click += OpenSettingsActivity;
                    }
                    break;
            }
            // The holder is written back to Tag for both layouts, so the next recycle of this view
            // finds its widgets without calling FindViewById again.
            holder.Shortcut = curEntry.Shortcut;
            convertView.Tag = holder;
            return convertView;
        }
    }
}
