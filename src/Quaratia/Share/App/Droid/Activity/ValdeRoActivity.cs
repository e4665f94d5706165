using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalreRo;
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Fragment;
using Quaratia.Share.App.Droid.Utilities;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Uri = Android.Net.Uri;

namespace Quaratia.Share.App.Droid.Activity
{
    /// <summary>
    /// The main screen: the cloud list (workspaces, folders and prototypes) or the prototypes downloaded to this
    /// device, and the ways to view or download a prototype.
    /// </summary>
    [Activity(Label = "ValdeRoActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ValdeRoActivity : AxActivity
    {
        public const string STARTUP_AS_LOCAL_KEY = "startup_as_local_key";

        /// <summary>
        /// Set after a failed load so the next load of the cloud list fetches again instead of reusing its rows.
        /// </summary>
        public bool ShouldRefreshDueToError { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            var extras = bundle ?? Intent.Extras;
            if (extras?.GetBoolean(RECONNECT_VALDERO_KEY, true) ?? true)
            {
                ValdeRo.Started = false;
            }
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_valdero);
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            FindViewById<Button>(Resource.Id.cloudTabButton).Click += (sender, e) => ShowList(new CloudPrototypeListFragment());
            FindViewById<Button>(Resource.Id.localTabButton).Click += (sender, e) => ShowList(new LocalPrototypeListFragment());

            if (extras?.GetBoolean(STARTUP_AS_LOCAL_KEY, false) ?? false)
            {
                ShowList(new LocalPrototypeListFragment());
            }
            else
            {
                ShowList(new CloudPrototypeListFragment());
            }
        }

        /// <summary>
        /// Shows a list at the top level, dropping any folder levels opened before.
        /// </summary>
        private void ShowList(PrototypeListFragment fragment)
        {
            SupportFragmentManager.PopBackStack(null, Android.Support.V4.App.FragmentManager.PopBackStackInclusive);
            var transaction = SupportFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.prototype_list, fragment, Resource.Id.all_prototypes_fragment_name.ToString());
            transaction.Commit();
        }

        public void ViewPrototype(IShortcut item, bool isCloud)
        {
            var entry = item as FileSystemEntry;
            var intent = new Intent(this, typeof(PrototypeWebViewActivity));
            intent.PutExtra(GetString(Resource.String.mypref_webview_targetprototypeid), item.TargetPrototypeId.ToString());
            intent.PutExtra(GetString(Resource.String.mypref_webview_iscloud), isCloud);
            intent.PutExtra(GetString(Resource.String.mypref_webview_isexpo), entry?.IsExpoProject ?? false);
            intent.PutExtra(GetString(Resource.String.mypref_webview_shortcut), item.Shortcut);
            intent.PutExtra(GetString(Resource.String.mypref_webview_url), entry?.PrototypeUrl);
            intent.PutExtra(GetString(Resource.String.mypref_webview_resourcedirversion), item.ResourceDirVersion);
            intent.PutExtra(RECONNECT_VALDERO_KEY, false);
            StartActivity(intent);
        }

        /// <summary>
        /// Opens the prototype's authenticated address in the browser.
        /// </summary>
        public async void ViewPrototypeIn(IShortcut item, bool isExpo)
        {
            try
            {
                var info = await ValdeRo.GetShortcutInfo(item.Shortcut, (item as FileSystemEntry)?.PrototypeUrl, isExpo);
                StartActivity(new Intent(Intent.ActionView, Uri.Parse(info.AuthenticatedUrl)));
            }
            catch (Exception e)
            {
                await LogOut.NetworkErrorLogout(e, this);
            }
        }

        /// <summary>
        /// Saves the prototype as local first, so its row shows while it downloads, then downloads it while the
        /// local list shows the progress.
        /// </summary>
        public async void DownloadLocal(IShortcut item)
        {
            var settings = new LocalShortcutSettings(item.Shortcut)
            {
                Name = item.Name,
                TargetPrototypeId = item.TargetPrototypeId,
                ResourceDirVersion = item.ResourceDirVersion
            };
            settings.Save();
            LocalManager.AddToCurrentDownload(item.TargetPrototypeId, new LocalPrototypeManager.AndroidDownloadInfo { Settings = settings });

            var localList = new LocalPrototypeListFragment();
            ShowList(localList);
            await LocalPrototypeManager.StartDownload(settings, localList);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_valdero, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // The up button goes back one folder level, as Back does.
                OnBackPressed();
                return true;
            }
            if (item.ItemId == Resource.Id.action_logout)
            {
                LogOut.VerifyLogout(this);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
