/*
 * Shows the prototypes stored on the device as a list, newest first, and can start downloading one
 * prototype described by the intent extras. OnCreate copies those extras into fields, sets up the
 * source switcher fragment, then calls LoadLocalPrototypes with a progress dialog. That first call
 * is a download whenever a shortcut extra was supplied. LoadLocalPrototypes rebuilds the adapter
 * from LocalData; when downloading, it first saves a new settings entry and then hands that entry
 * to DownloadLocal. Swipe-refresh, NotifyRefresh and a qualifying child result reload the list
 * without a dialog, and tapping a row opens PrototypeNavigationActivity for entries whose files
 * are present.
 */
using System;
using System.Linq;

namespace Quaratia.Share.App.Droid.Activity
{
    [Android.App.Activity(Label = "Local", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class LocalListActivity : Android.App.Activity
    {
        #region Constant Fields

        /// <summary>
        /// Filled from intent extras in OnCreate; each is null when its extra is absent, except the
        /// id, which becomes Guid.Empty.
        /// </summary>
        private string _Name;
        private string _Shortcut;
        private Guid _TargetPrototypeId;
        private string _OriginActivity;

        /// <summary>
        /// Replaced on every load; the item click handler and DownloadLocal both read whichever
        /// adapter is current.
        /// </summary>
        private Adapter.LocalListAdapter _ListAdapter;

        //IS UPDATE INTENT CONSTANTS
        public const int CHECK_IF_DELETE = 1;
        #endregion

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.LocalSiteList);

            //Get extras from intent
            Java.Lang.Object name = Intent.Extras.Get(Resources.GetString(Resource.String.ExtrasSiteName));
            Java.Lang.Object shortcut = Intent.Extras.Get(Resources.GetString(Resource.String.ExtrasShortcutName));
            Java.Lang.Object targetPrototypeIdString = Intent.Extras.Get(Resources.GetString(Resource.String.ExtrasTargetPrototypeId));
            Java.Lang.Object origin = Intent.Extras.Get(Resources.GetString(Resource.String.ExtrasOriginActivity));

            _Name = name == null ? null : name.ToString();
            _Shortcut = shortcut == null ? null : shortcut.ToString();
            // A missing extra gives Guid.Empty, but a present value that is not GUID text makes
            // Guid.Parse throw.
            _TargetPrototypeId = targetPrototypeIdString == null ? Guid.Empty : Guid.Parse(targetPrototypeIdString.ToString());
            _OriginActivity = origin == null ? null : origin.ToString();

            //SETUP FRAGMENT
            var trans = FragmentManager.BeginTransaction();
            // The fragment comes from the layout by id; it is switched to the local source and
            // given the origin activity name so it can route back to it.
            var sourceSwitcherFrag = FragmentManager.FindFragmentById<Fragment.SourceSwitcherFragment>(Resource.Id.sourcesFragment);
            sourceSwitcherFrag.SetLocalOn();
            sourceSwitcherFrag.SetPastCloudActivity(_OriginActivity);
            trans.Commit();

            //SETUP LOADING BAR
            Android.App.ProgressDialog progress = Android.App.ProgressDialog.Show(this, "", "Loading...", true);
            // The dialog argument also marks this as the first load, so no old adapter is torn
            // down; a non-null shortcut means this screen was opened to download that prototype.
            LoadLocalPrototypes(progress, _Shortcut != null);

            var refresher = FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.LocalRefresher);
            refresher.SetColorScheme(Resource.Color.QuaratiaBlue, Resource.Color.QuaratiaGreen, Resource.Color.QuaratiaOrange, Resource.Color.QuaratiaRed);
            refresher.Refresh += (sender, e) =>
            {
                // No dialog is passed, so the old adapter is dropped before rebuilding, and
                // isDownload stays false, so nothing is saved or downloaded; the indicator is
                // cleared right after because the reload runs synchronously.
                LoadLocalPrototypes();
                refresher.Refreshing = false;
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            // The overflow menu is inflated only for a logged-in user, so otherwise no logout or
            // about items appear.
            if (GalreRo.Service.ValdeRo.IsLoggedIn)
            {
                MenuInflater.Inflate(Resource.Menu.overflow_menu, menu);
            }
            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // Menu items are handled only while logged in; everything else goes to the base class.
            if (GalreRo.Service.ValdeRo.IsLoggedIn)
            {
                switch (item.ItemId)
                {
                    case Resource.Id.logout:
                        Utilities.LogOut.VerifyLogout(this);
                        return true;
                    case Resource.Id.about:
                        Utilities.About.ShowAboutDialog(this);
                        return true;
                    default:
                        return base.OnOptionsItemSelected(item);
                }
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // Slides back in the direction opposite to the transition used when opening a
            // prototype.
            OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an Ok result for a CHECK_IF_DELETE request is considered, and the list reloads
            // only when the returned refresh flag is true.
            if (requestCode == CHECK_IF_DELETE && resultCode == Android.App.Result.Ok)
            {
                if (data.GetBooleanExtra(Resources.GetString(Resource.String.ExtrasCheckRefresh), false))
                {
                    NotifyRefresh();
                }
            }
        }

        #region Loading Prototypes Async
        /// <summary>
        /// A null dialog means a reload, which detaches the click handler and disposes the current
        /// adapter before a new one is built.
        /// </summary>
        private void LoadLocalPrototypes(Android.App.ProgressDialog dialog = null, bool isDownload = false)
        {
            var listView = FindViewById<Android.Widget.ListView>(Resource.Id.localList);

            // Placeholder entry; it is replaced by the saved settings only when downloading.
            var newEntry = new GalreRo.Model.LocalShortcutSettings();

            //DEALLOC DISPOSE
            if (dialog == null)
            {
                this._ListAdapter = null;
                listView.ItemClick -= listView_ItemClick;
                listView.Adapter.Dispose();
            }

            if (isDownload)
            {
                //only 1 download at a time for pre KitKat
                if ((int)Android.OS.Build.VERSION.SdkInt < 19)
                {
                    // On devices below SDK 19, a download already in progress blocks a new one:
                    // the user is told and the screen is left without saving anything.
                    if (Utilities.LocalPrototypeManager.GetDownloadCount() > 0)
                    {
                        Android.Widget.Toast toast = Android.Widget.Toast.MakeText(this, "Only one download can be performed at a time", Android.Widget.ToastLength.Short);
                        toast.View.FindViewById<Android.Widget.TextView>(Android.Resource.Id.Message).Gravity = Android.Views.GravityFlags.Center;
                        toast.Show();
                        if (dialog != null)
                        {
                            dialog.Dismiss();
                        }
                        // The dialog is dismissed before the screen is left, so it does not outlive
                        // the activity.
                        OnBackPressed();
                        return;
                    }
                }

                // The entry is saved before the list is queried, so the new download shows up as a
                // row with EncounteredError false.
                var localSettings = new GalreRo.Model.LocalShortcutSettings() { Name = this._Name, Shortcut = this._Shortcut, TargetPrototypeId = this._TargetPrototypeId, EncounteredError = false };
                GalreRo.Model.LocalData.Save(localSettings);

                newEntry = localSettings;
            }

            // Sorting on CreatedOn descending puts the most recently created entry, such as one
            // just saved above, at the top.
            var localShortcutSettings =
                from local in GalreRo.Model.LocalData.GetAllLocalSettings()
                orderby local.CreatedOn descending
                select local;

            // The download flag is passed to the adapter along with a materialized copy of the
            // query results.
            this._ListAdapter = new Adapter.LocalListAdapter(this, localShortcutSettings.ToList(), isDownload);
            listView.Adapter = this._ListAdapter;

            if (!listView.HasOnClickListeners)
            {
                // Removing before adding keeps the handler attached once even if it was still
                // subscribed.
                listView.ItemClick -= listView_ItemClick;
                listView.ItemClick += listView_ItemClick;
            }

            if (isDownload)
            {
                // Runs after the new adapter is assigned, because StartDownload receives the
                // current adapter.
                DownloadLocal(newEntry);
            }

            if (dialog != null)
            {
                dialog.Dismiss();
            }
        }

        private void listView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // The tapped position indexes the adapter's list, so the row and its settings entry
            // match.
            var settings = this._ListAdapter.GetLocalEntry(e.Position);

            //Local Files Doesn't Exist
            if (!this._ListAdapter.IsPrototypeLocal(settings))
            {
                // Rows whose files are not yet on the device ignore taps.
                return;
            }

            Android.Widget.Toast.MakeText(this, settings.Name + " Opening...", Android.Widget.ToastLength.Short).Show();

            var intent = new Android.Content.Intent(this, typeof(PrototypeNavigationActivity));
            intent.PutExtra(Resources.GetString(Resource.String.ExtrasShortcutName), settings.Shortcut);
            intent.PutExtra(Resources.GetString(Resource.String.ExtrasTargetPrototypeId), settings.TargetPrototypeId.ToString());
            intent.PutExtra(Resources.GetString(Resource.String.ExtrasSiteName), settings.Name);
            // The cloud flag is false so the navigation screen treats the shortcut as a local
            // prototype.
            intent.PutExtra(Resources.GetString(Resource.String.ExtrasIsCloudPrototype), false);

            this.StartActivity(intent);
            OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_out_right);
        }
        #endregion

        private async void DownloadLocal(GalreRo.Model.LocalShortcutSettings settings)
        {
            // If this prototype id is already downloading, no second download is started for it.
            if (!Utilities.LocalPrototypeManager.IsPrototypeDownloading(settings.TargetPrototypeId))
            {
                await Utilities.LocalPrototypeManager.StartDownload(settings, this._ListAdapter, this);
            }
        }

        /// <summary>
        /// Public entry point for a plain reload: no dialog is passed and no download is started.
        /// </summary>
        public void NotifyRefresh()
        {
            LoadLocalPrototypes();
        }
    }
}
