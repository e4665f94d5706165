/*
 * Shows one level of the cloud folder tree as a list fragment and opens a new instance of itself
 * for each folder the user enters. Each instance holds its title, folder id, file system id and a
 * home flag; these survive recreation through the instance-state bundle and decide the toolbar's
 * look. LoadWorkspace reconnects when offline, fetches the folder's children and fills a
 * CloudListAdapter, and it recovers from errors through the activity's ShouldRefreshDueToError
 * flag. Item clicks either open a prototype or push a child fragment onto the back stack.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using GalreRo;
using GalreRo.Dependency;
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Adapter;
using Quaratia.Share.App.Droid.Utilities;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using static GalreRo.Service.ValdeRo;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Button = Android.Widget.Button;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;

namespace Quaratia.Share.App.Droid.Fragment
{
    public class CloudPrototypeListFragment : PrototypeListFragment
    {
        /// <summary>
        /// Null title means the root view; InitToolbar then shows the default all-prototypes text.
        /// </summary>
        private string _Title { get; set; }
        private const string TITLE_KEY = "title_key"; 
        private Guid _FolderId;
        private const string FOLDER_ID_KEY = "folder_id_key"; 
        private Guid _FileSystemId;
        private const string FILESYSTEM_ID_KEY = "file_system_id";
        private bool _IsHome;
        private const string IS_HOME_KEY = "is_home";

        /// <summary>
        /// The public constructor builds the root (home) view with empty folder and file system
        /// ids.
        /// </summary>
        public CloudPrototypeListFragment()
        {
            _FolderId = Guid.Empty;
            _FileSystemId = Guid.Empty;
            _IsHome = true;
        }

        /// <summary>
        /// The private constructor is used only from ListView_ItemClicked to build a non-home child
        /// view for a folder.
        /// </summary>
        private CloudPrototypeListFragment(string title, Guid folderId, Guid filesystemId, bool isHome = false)
        {
            _Title = title;
            _FolderId = folderId;
            _FileSystemId = filesystemId;
            _IsHome = isHome;
        }

        protected override void InitToolbar(TextView toolbarTitle)
        {
            toolbarTitle.Text = _Title ?? Resources.GetString(Resource.String.all_prototypes);
            // A null title is treated as home too, and _IsHome is forced to true, so a fragment
            // restored without a title behaves as the root with no up arrow.
            if (_IsHome || _Title == null)
            {
                Drawable drawable = Android.Support.V4.Content.ContextCompat.GetDrawable(Activity, Resource.Drawable.ic_cloud_bluefg_24dp);
                toolbarTitle.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null);
                _MyToolbar.SetDisplayHomeAsUpEnabled(false);
                _IsHome = true;
            }
            else
            {
                toolbarTitle.SetCompoundDrawables(null, null, null, null);
                _MyToolbar.SetDisplayHomeAsUpEnabled(true);
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            // When there is no saved state, the values set by the constructor are kept.
            if (savedInstanceState != null)
            {
                _IsHome = savedInstanceState.GetBoolean(IS_HOME_KEY, false);
                _Title = savedInstanceState.GetString(TITLE_KEY, null);
                // Ids are stored as strings because Bundle has no Guid type; a missing key falls
                // back to Guid.Empty.
                _FolderId = savedInstanceState.ContainsKey(FOLDER_ID_KEY) ? Guid.Parse(savedInstanceState.GetString(FOLDER_ID_KEY)) : Guid.Empty;
                _FileSystemId = savedInstanceState.ContainsKey(FILESYSTEM_ID_KEY) ? Guid.Parse(savedInstanceState.GetString(FILESYSTEM_ID_KEY)) : Guid.Empty;
            }
            base.OnActivityCreated(savedInstanceState);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutBoolean(IS_HOME_KEY, _IsHome);
            // The title is written only when set, so a null title comes back as null through the
            // default in GetString.
            if(_Title != null)
            {
                outState.PutString(TITLE_KEY, _Title);
            }
            outState.PutString(FOLDER_ID_KEY, _FolderId.ToString());
            outState.PutString(FILESYSTEM_ID_KEY, _FileSystemId.ToString());
        }

        protected override async void LoadWorkspace(ProgressDialog dialog = null, bool forceRefresh = true)
        {
            try
            {

                if (MyActivity != null)
                {
                    // A refresh requested after an earlier error is consumed here once and then
                    // turns into a forced reload.
                    if (MyActivity.ShouldRefreshDueToError)
                    {
                        MyActivity.ShouldRefreshDueToError = false;
                        forceRefresh = true;
                    }
                }

                // Reconnection is tried only on a forced refresh while offline, and a progress
                // dialog is created if the caller gave none, so the finally block can dismiss it.
                if (forceRefresh && ValdeRo.IsOffline)
                {
                    if (dialog == null)
                        dialog = ProgressDialog.Show(Activity, "", "Loading...", true);

                    var creds = await DependencyService.Get<ISettingsStore>().GetCredentials();
                    var result = await ValdeRo.DoLogin(creds.Username, creds.Password, creds.Server, true, creds.AuthToken, creds.EncryptedPassword);
                    if (result.Success)
                    {
                        Toast.MakeText(Activity, "Successfully connected to Quaratia Cloud!", ToastLength.Short).Show();
                    }
                    else if (ValdeRo.ShouldLogout)
                    {
                        // Returning here skips loading the list, but the finally block still
                        // dismisses the dialog.
                        await LogOut.AuthenticateErrorLogout(result.Message, Activity);
                        return;
                    }
                    else
                    {
                        Toast.MakeText(Activity, "Could not connect to Quaratia Cloud.", ToastLength.Short).Show();
                    }
                }

                // Online without a forced refresh only re-attaches the adapter it already has, so
                // no fetch is made.
                if (IsOnline && !forceRefresh && Adapter != null)
                {
                    MyList.Adapter = Adapter;
                    Adapter.NotifyDataSetChanged();
                }
                else if (IsOnline || IsOffline)
                {
                    // Offline shows an empty list instead of fetching. When the status is neither
                    // online nor offline, neither branch runs and the adapter is left as it was.
                    var children = IsOffline ? new List<FileSystemEntry>() : await GetFolderContents(_FolderId, _FileSystemId);
                    if (Adapter == null)
                    {
                        Adapter = new CloudListAdapter(this, children);
                        MyList.Adapter = Adapter;
                    }
                    else
                    {
                        Adapter.Items = children;
                        MyList.Adapter = Adapter;
                        Adapter.NotifyDataSetChanged();
                    }
                }
                var empty = Adapter == null || Adapter.Count == 0;
                if (!empty)
                {
                    // The click handler is attached only once there are items and no listener is
                    // set yet, so repeated loads do not stack handlers.
                    if (MyList.OnItemClickListener == null)
                    {
                        MyList.ItemClick += ListView_ItemClicked;
                    }
                }
                UpdateEmptyMessage(empty, Resources.GetString(Resource.String.prototype_list_empty_cloud));
            }
            catch (Exception exception)
            {
                // The type is compared exactly, so only a plain NullReferenceException gets the
                // alert; every other exception goes to the network-error logout path.
                if (exception.GetType() == typeof(NullReferenceException))
                {
                    var builder = AndroidController.GetAlertBuilder(Activity);
                    builder.SetTitle(GetString(Resource.String.title_unknown_error));
                    builder.SetNeutralButton("OK", delegate { });
                    builder.SetMessage(GetString(Resource.String.message_cloud_error));
                    AlertDialog alert = builder.Create();
                    alert.Show();
                    Button okButton = alert.GetButton((int)DialogButtonType.Neutral);
                    alert.DismissEvent += delegate 
                    {
                        // Setting this flag makes the next LoadWorkspace force a refresh. A
                        // non-home view also pops back to its parent folder.
                        if (MyActivity != null)
                            MyActivity.ShouldRefreshDueToError = true;
                        if (!_IsHome)
                        {
                            Activity.OnBackPressed();
                        }
                    };
                    okButton.Click += delegate { alert.Dismiss(); };
                }
                else if (Activity != null)
                {
                    await LogOut.NetworkErrorLogout(exception, Activity);
                }

                // Whatever the failure, the status ends as offline, so the next forced refresh
                // tries to log in again.
                CurrentStatus = Status.Offline;
            }
            finally
            {
                dialog?.Dismiss();
            }
        }

        /// <summary>
        /// Expo projects and plain prototypes both open in the viewer with the cloud flag set;
        /// folders and file systems open a child list.
        /// </summary>
        protected void ListView_ItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = (FileSystemEntry)Adapter.GetEntry(e.Position);
            if (item.IsExpoProject)
            {
                MyActivity.ViewPrototype(item, true);
            }
            else if(item.IsFolderOrFilesystem)
            {
                ProgressDialog dialog = ProgressDialog.Show(Activity, "", "Loading...", true); 
                // An item with an empty file system id inherits the current one: an item with
                // Guid.Empty inside file system X opens a child that still queries X.
                CloudPrototypeListFragment fragment = new CloudPrototypeListFragment(item.Name, item.FolderId, item.FilesystemId == Guid.Empty ? _FileSystemId : item.FilesystemId);
                FragmentTransaction ft = Activity.SupportFragmentManager.BeginTransaction();
                // Replacing the prototype_list container and adding the transaction to the back
                // stack lets Back return to this folder's list.
                ft.Replace(Resource.Id.prototype_list, fragment, Resource.Id.all_prototypes_fragment_name.ToString());
                ft.AddToBackStack(Resource.Id.all_prototypes_fragment_name.ToString());
                ft.Commit();
                dialog.Dismiss();
            }
            else
            {
                MyActivity.ViewPrototype(item, true);
            }
        }
    }
}
