/*
 * Shows a frameless, dimmed dialog with one shortcut's name, date and short code, plus actions
 * that depend on whether the item is from the cloud or stored locally. A switch toggles status-bar
 * visibility and saves the change into cloud or local settings. A download button either reports
 * an existing download, starts one, or deletes a local copy, and other buttons open the prototype
 * through the owning fragment's activity. OnStart and OnResume set dimming, cancel behaviour and
 * the window size.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using GalreRo;
using GalreRo.Model;
using GalreRo.Service;
using Quaratia.Share.App.Droid.Adapter;
using Quaratia.Share.App.Droid.Utilities;
using Java.Lang;
using Newtonsoft.Json;
using System.IO;
using static GalreRo.Model.ShortcutSettings;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Quaratia.Share.App.Droid.Fragment
{
    public class InfoDialogFragment : DialogFragment
    { 
        private readonly GalreRo.Model.IShortcut _Item;
        private readonly PrototypeListFragment _Fragment;
        private readonly bool _IsCloud;

        /// <summary>
        /// This constructor leaves the item and fragment unset; OnCreateView reads _Item directly,
        /// so the dialog has to be shown through the three-argument constructor.
        /// </summary>
        public InfoDialogFragment()
        {
            
        }

        public InfoDialogFragment(PrototypeListFragment fragment, GalreRo.Model.IShortcut item, bool isCloud)
        {
            _Item = item;
            _IsCloud = isCloud;
            _Fragment = fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetStyle(DialogFragment.StyleNoFrame, Theme);
            // Retaining the instance keeps the fields from the constructor across configuration
            // changes such as rotation.
            RetainInstance = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.listitem_settings_full, container, false);
            view.FindViewById<TextView>(Resource.Id.itemName).Text = _Item.Name;
            view.FindViewById<TextView>(Resource.Id.itemDate).Text = _Item.DateString;
            view.FindViewById<TextView>(Resource.Id.itemShortCode).Text = _Item.Shortcut;

            view.FindViewById<global::Android.Widget.Switch>(Resource.Id.viewSystemHeader).CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args)
            {
                // Settings are loaded fresh on every toggle: cloud items by shortcut, local items
                // by target prototype id.
                ShortcutSettings downloaded = _IsCloud ? LocalData.LoadCloudSettings(_Item.Shortcut) : LocalData.LoadLocalSettings(_Item.TargetPrototypeId); 
                downloaded.HideStatusBar = !((global::Android.Widget.Switch)sender).Checked;
                // Local settings also take the item's ResourceDirVersion before they are saved.
                if (!_IsCloud)
                    ((LocalShortcutSettings)downloaded).ResourceDirVersion = _Item.ResourceDirVersion;
                LocalData.Save(downloaded);
            };

            //Download/Delete button
            var download = view.FindViewById<Button>(Resource.Id.download);
            // Clearing the listener and restoring Clickable resets the button before a state is
            // chosen below.
            download.SetOnClickListener(null);
            download.Clickable = true;
            ShortcutSettings settings = LocalData.LoadLocalSettings(_Item.TargetPrototypeId);
            if (_IsCloud)
            {
                // Local settings are looked up by target prototype id, so any copy of that
                // prototype already on the device marks this cloud item as downloaded and disables
                // the button.
                if (settings != null) //We've already downloaded this targetPrototypeId, but we may not have a cloudsettings
                {
                    download.Text = Resources.GetString(Resource.String.downloaded);
                    download.SetBackgroundResource(Resource.Color.rounded_button_settingscard_downloaded);
                    download.Clickable = false;
                }
                else //We don't have any settings downloaded with this targetPrototypeId
                {
                    download.Click += delegate
                    { 
                        // Expo projects cannot be downloaded, so they get an explanatory alert
                        // instead. The dialog is dismissed in both cases.
                        if(_Item.GetType() == typeof(FileSystemEntry) && ((FileSystemEntry)_Item).IsExpoProject)
                        {  
                            var builder = AndroidController.GetAlertBuilder(Context);
                            builder.SetMessage(Resources.GetString(Resource.String.message_expoprojectdownload));
                            builder.SetNeutralButton("OK", delegate { });
                            AlertDialog alert = builder.Create();
                            alert.Show();
                            Button okButton = alert.GetButton((int)DialogButtonType.Neutral);
                            okButton.Click += delegate { alert.Dismiss(); };
                        }
                        else
                        {
                            _Fragment.MyActivity.DownloadLocal(_Item); 
                        }
                        Dismiss();
                    }; 
                }
                // From here on, settings holds the cloud settings, so for cloud items the switch
                // reflects the cloud copy rather than the local one.
                settings = LocalData.LoadCloudSettings(_Item.Shortcut);

                view.FindViewById<Button>(Resource.Id.view).Visibility = ViewStates.Visible;
                view.FindViewById<Button>(Resource.Id.view).Click += delegate
                {
                    bool isExpo = false;
                    if(_Item.GetType() == typeof(FileSystemEntry))
                    {
                        isExpo = ((FileSystemEntry)_Item).IsExpoProject;
                    }
                    _Fragment.MyActivity.ViewPrototypeIn(_Item, isExpo); 
                };
            }
            else
            {
                view.FindViewById<Button>(Resource.Id.view).Visibility = ViewStates.Gone;
                download.Text = Resources.GetString(Resource.String.delete);
                download.Click += delegate
                {
                    LocalPrototypeManager.Delete(_Item.TargetPrototypeId);
                    _Fragment.NotifyRefresh();
                    Dismiss();
                }; 
            }
            // HideStatusBar is read with no null check, so settings matching the item, cloud or
            // local, have to exist when the dialog opens.
            view.FindViewById<global::Android.Widget.Switch>(Resource.Id.viewSystemHeader).Checked = !settings.HideStatusBar;
            view.FindViewById<Button>(Resource.Id.prototypeSettings).Click += delegate
            {
                _Fragment.MyActivity.ViewPrototype(_Item, _IsCloud);
            }; 
            // Expo projects never show the download button, even when the cloud branch gave it a
            // handler.
            if (_Item.GetType() == typeof(FileSystemEntry) && ((FileSystemEntry)_Item).IsExpoProject)
            {
                view.FindViewById<Button>(Resource.Id.download).Visibility = ViewStates.Gone;
            }
            return view;
        }

        private void OnBackPressed()
        {
            Dismiss();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Dim amount 0.7 darkens the content behind the dialog; back and outside touches both
            // cancel it.
            Dialog.Window.Attributes.DimAmount = .7f;
            Dialog.Window.AddFlags(WindowManagerFlags.DimBehind);
            Dialog.SetCancelable(true);
            Dialog.SetCanceledOnTouchOutside(true);
        }

        public override void OnResume()
        {
            base.OnResume();

            DisplayMetrics metrics = Resources.DisplayMetrics;
            int screenWidth = metrics.WidthPixels;
            int screenHeight = metrics.HeightPixels;
            int dialogHeight = Dialog.Window.Attributes.Height;
            WindowManagerLayoutParams curPos = new WindowManagerLayoutParams();
            curPos.CopyFrom(Dialog.Window.Attributes);
            // Width is 90% of the screen, for example 972 px on a 1080 px screen.
            curPos.Width = (int)(screenWidth * .9);
            // When the window height leaves less than 20 px of screen, it is capped: a 1910 px
            // height on a 1920 px screen becomes 1900. Wrap-content or match-parent heights are
            // negative constants, so they take the else branch.
            if (screenHeight - dialogHeight < 20)
            {
                curPos.Height = screenHeight - 20;
            }
            else
            {
                curPos.Height = WindowManagerLayoutParams.WrapContent;
            }
            // The copied and edited parameters only take effect once they are assigned back to the
            // window.
            Dialog.Window.Attributes = curPos;
        }
    }
}
