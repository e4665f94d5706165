/*
 * Lists prototypes stored on the device, newest first, in a LocalListAdapter and opens them in the
 * viewer when tapped. Each load rebuilds the adapter from the stored settings. RunOnUiThread lets
 * download and unzip work post updates back through the owning activity.
 */
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Adapter;
using Quaratia.Share.App.Droid.Utilities;
using Java.Lang;
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using static GalreRo.Service.ValdeRo;
using File = Java.IO.File;
using static GalreRo.Service.ValdeRo.Status;

namespace Quaratia.Share.App.Droid.Fragment
{ 
    public class LocalPrototypeListFragment : PrototypeListFragment
    {
        protected override void InitToolbar(TextView toolbarTitle)
        {
            toolbarTitle.Text = Resources.GetString(Resource.String.local_prototypes);
            Drawable drawable = Android.Support.V4.Content.ContextCompat.GetDrawable(Activity, Resource.Drawable.ic_cloud_bluefg_24dp);
            toolbarTitle.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null);
            _MyToolbar.SetDisplayHomeAsUpEnabled(false);
        }

        protected override async void LoadWorkspace(ProgressDialog dialog = null, bool forceRefresh = true)
        {
            // Positions are cleared before the new adapter is built, so disabled positions left
            // over from an earlier list do not block rows in this one.
            DisabledPositions.Clear();
            // CreatedOn descending puts the most recently created prototype at position 0.
            var prototypes = LocalData.GetAllLocalSettings().OrderByDescending(local => local.CreatedOn).ToList();
            Adapter = new LocalListAdapter(this, prototypes);
            MyList.Adapter = Adapter;

            UpdateEmptyMessage(prototypes.Count == 0, Resources.GetString(Resource.String.prototype_list_empty_local));

            // The handler is added only once, although LoadWorkspace runs on every refresh.
            if (MyList.OnItemClickListener == null)
            {
                MyList.ItemClick += ListView_ItemClicked;
            }
            // The caller hands the dialog over; no one else dismisses it.
            dialog?.Dismiss();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        private void ListView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = (LocalShortcutSettings)Adapter.GetEntry(e.Position);
            // Local items always open with the cloud flag false.
            MyActivity.ViewPrototype(item, false);
        }

        public void RunOnUiThread(Action action)
        {
            // Does nothing when the fragment is no longer attached to an activity.
            MyActivity?.RunOnUiThread(action);
        }
    }
}
