/*
 * Runs the download and unzip of a local prototype zip. StartDownload looks up the zip URL, starts
 * a WebClient file download tracked in LocalManager's current-download table, and posts a
 * ten-minute timeout that cancels the download if it is still busy. Progress and completion events
 * refresh the attached fragment's list row on its UI thread. On success the entry moves from the
 * download table to the unzip table and UnzipFile runs. Failures remove the entry, delete the
 * prototype's files and refresh the list. The reconnect methods let a new fragment take over the
 * UI updates for work already in progress.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Quaratia.Share.App.Droid.Adapter;
using Quaratia.Share.App.Droid.Fragment;
using GalreRo;
using GalreRo.Model;
using GalreRo.Service;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Xamarin.Forms;
using DialogInterface = Android.Content.IDialogInterface;
using Handler = Android.OS.Handler;
using Android.Support.V7.App;

namespace Quaratia.Share.App.Droid.Utilities
{
    public static class LocalPrototypeManager
    {
        /// <summary>
        /// 10 × 60 × 1000 = 600000 ms, which is ten minutes, for PostDelayed.
        /// </summary>
        private const int TIMEOUT = 10 * 60 * 1000;

        private static readonly Handler HANDLER;

        static LocalPrototypeManager()
        {
            // new Handler() binds to the looper of the thread that first touches this class, so
            // that thread must have a looper. The timeout callbacks run on that thread.
            HANDLER = new Handler();
        }

        /// <summary>
        /// The as-cast gives null when the stored info is not the Android subtype.
        /// </summary>
        private static AndroidDownloadInfo GetAndroidDownloadInfo(Guid id)
        {
            return LocalManager.GetDownloadInfo(id) as AndroidDownloadInfo;
        }

        private static AndroidDownloadInfo GetUnzipInfo(Guid id)
        {
            // Gives null when the prototype is not in the unzip table or its entry is not the
            // Android subtype.
            return LocalManager.CURRENT_UNZIPPING.TryGetValue(id, out DownloadInfo info) ? info as AndroidDownloadInfo : null;
        }

        public static async Task StartDownload(LocalShortcutSettings local, LocalPrototypeListFragment fragment)
        {
            var info = GetAndroidDownloadInfo(local.TargetPrototypeId);
            info.Settings = local;
            info.UiObjects = new DownloadUiObjects(fragment);
            info.WebClient = new WebClient();

            if (RequestBuilder.IsEnterprise)
            {
                // In enterprise sessions, the server's cookies go on the request so the zip
                // download carries the login session.
                info.WebClient.Headers.Add(HttpRequestHeader.Cookie, ValdeRo.COOKIES.GetCookieHeader(new Uri(RequestBuilder.Server)));
            }

            try
            {
                // The entry is registered before the awaited URL lookup, so it is already in the
                // table while that call is pending.
                LocalManager.AddToCurrentDownload(local.TargetPrototypeId, info);

                var fileUrl = await ValdeRo.GetShortcutZipUrl(local.Shortcut);
                var filePath = LocalManager.GetZipFilePath(local.TargetPrototypeId);

                // Both handlers are attached before DownloadFileAsync starts, so no progress or
                // completion event is missed.
                info.WebClient.DownloadProgressChanged += (sender, e) => { WebClient_DownloadProgressChanged(e, info); };
                info.WebClient.DownloadFileCompleted += (sender, e) => { WebClient_DownloadFileCompleted(e, info); };
                info.WebClient.DownloadFileAsync(new Uri(fileUrl), filePath);

                // A cancel raises DownloadFileCompleted with Cancelled set, so a timed-out
                // download is cleaned up by the completion handler.
                HANDLER.PostDelayed(() =>
                {
                    if (info.WebClient.IsBusy)
                    {
                        info.WebClient.CancelAsync();
                    }
                }, TIMEOUT);
            }
            catch (Exception e)
            {
                // Reached when the URL lookup or the download start throws. The entry and any
                // partial files are removed before the error is reported.
                LocalManager.TryRemoveDownload(info.Settings.TargetPrototypeId);
                Delete(info.Settings.TargetPrototypeId);

                Crashes.TrackError(e);

                info.UiObjects.Fragment?.RunOnUiThread(() =>
                {
                    info.UiObjects.Fragment.NotifyRefresh();
                    ShowTimeoutMessage(info.UiObjects.Fragment.Activity);
                });
            }
        }

        public static void ShowTimeoutMessage(Android.App.Activity activity)
        {
            var builder = AndroidController.GetAlertBuilder(activity);

            builder.SetTitle(activity.Resources.GetString(Resource.String.dlg_cant_download_title));
            builder.SetMessage(activity.Resources.GetString(Resource.String.dlg_cant_download_text));
            builder.SetNeutralButton("OK", (EventHandler<DialogClickEventArgs>) null);

            var dialog = builder.Create();
            dialog.Show();

            // AlertDialog.GetButton returns a button only after Show, so the click handler is
            // attached after the dialog is shown.
            dialog.GetButton((int)DialogButtonType.Neutral).Click += (sender, args) =>
            {
                dialog.Dismiss();
            };
        }

        public static void ReconnectDownload(LocalShortcutSettings local, LocalPrototypeListFragment fragment)
        {
            if (LocalManager.IsPrototypeDownloading(local.TargetPrototypeId))
            {
                // Later progress and completion callbacks read UiObjects.Fragment each time, so
                // after this swap they update the new fragment.
                GetAndroidDownloadInfo(local.TargetPrototypeId).UiObjects.Fragment = fragment;
            }
        }

        public static bool ReconnectUnzipping(LocalShortcutSettings local, LocalPrototypeListFragment fragment)
        {
            var unzip = LocalManager.IsPrototypeUnzipping(local.TargetPrototypeId);
            if (unzip)
            {
                GetUnzipInfo(local.TargetPrototypeId).UiObjects.Fragment = fragment;
            }

            // The result tells the caller whether an unzip was running, because only in that case
            // was the fragment taken over.
            return unzip;
        }

        private static void WebClient_DownloadProgressChanged(DownloadProgressChangedEventArgs e, AndroidDownloadInfo info)
        {
            // WebClient raises many progress events for the same percentage. Repeats are skipped
            // so the row is refreshed at most once per percent.
            if (info.PercentComplete == e.ProgressPercentage)
            {
                return;
            }

            info.PercentComplete = e.ProgressPercentage;

            info.UiObjects.Fragment?.RunOnUiThread(() =>
            {
                info.UiObjects.Fragment.RefreshListRow(info.Settings.Shortcut, (int) info.PercentComplete);
            });
        }

        private static void WebClient_DownloadFileCompleted(AsyncCompletedEventArgs e, AndroidDownloadInfo info)
        {
            // Covers both network errors and cancels, including the ten-minute timeout. The
            // partial zip is deleted and the list is redrawn.
            if (e.Error != null || e.Cancelled)
            {
                LocalManager.TryRemoveDownload(info.Settings.TargetPrototypeId);
                Delete(info.Settings.TargetPrototypeId);

                info.UiObjects.Fragment?.RunOnUiThread(() => {
                    info.UiObjects.Fragment.NotifyRefresh();
                });

                return;
            }

            info.PercentComplete = 100;

            info.UiObjects.Fragment?.RunOnUiThread(() =>
            {
                info.UiObjects.Fragment.RefreshListRow(info.Settings.Shortcut, (int) info.PercentComplete);
            });

            // Unzip
            if (LocalManager.TryRemoveDownload(info.Settings.TargetPrototypeId))
            {
                // TryRemoveDownload succeeds only if the entry is still there. If Delete has
                // already removed it, no unzip starts. UnzipFile is not awaited, so this handler
                // returns while the unzip runs.
                LocalManager.AddToCurrentUnzip(info.Settings.TargetPrototypeId, info);
                UnzipFile(info);
            }
        }

        private static async Task UnzipFile(AndroidDownloadInfo info)
        {
            try
            {
                await LocalManager.Unzip(info.Settings);

                // Use -1 to indicate "processing" phase
                info.PercentComplete = ValdeRoListAdapter.PROGRESS_MAX;

                info.UiObjects.Fragment?.RunOnUiThread(() =>
                {
                    info.UiObjects.Fragment.RefreshListRow(info.Settings.Shortcut, -1);
                });
            }
            catch (Exception e)
            {
                // The error flag is saved with the settings, so the prototype stays marked as
                // failed after its files are deleted.
                info.Settings.EncounteredError = true;

                LocalData.Save(info.Settings);
                Delete(info.Settings.TargetPrototypeId);
                LocalManager.TryRemoveUnzip(info.Settings.TargetPrototypeId);

                Crashes.TrackError(e);

                info.UiObjects.Fragment?.RunOnUiThread(() =>
                {
                    info.UiObjects.Fragment.NotifyRefresh();
                    // The exact-type test means subclasses of InvalidOperationException get no
                    // dialog, only the list refresh.
                    if (e.GetType() == typeof(InvalidOperationException))
                    {
                        var builder = AndroidController.GetAlertBuilder(info.UiObjects.Fragment.Activity);

                        builder.SetNeutralButton("OK", (EventHandler<DialogClickEventArgs>)null);
                        builder.SetTitle(info.UiObjects.Fragment.Resources.GetString(Resource.String.dlg_cant_download_title));
                        builder.SetMessage(info.UiObjects.Fragment.Resources.GetString(Resource.String.failed_unzip_message));

                        var dialog = builder.Create();

                        dialog.Show();

                        dialog.GetButton((int) DialogButtonType.Neutral).Click += (s, args) =>
                        {
                            dialog.Dismiss();
                        };
                    }
                });

                // The exception is rethrown after cleanup. The completion handler does not await
                // this task, so nothing there observes the rethrow.
                throw;
            }
        }

        public static void Delete(Guid prototypeId, Android.App.Activity activity = null, Android.App.ProgressDialog dialog = null)
        {
            var info = GetAndroidDownloadInfo(prototypeId);
            // The WebClient is cancelled only when this call removed the download entry. When a
            // cancel then reaches the completion handler, it removes nothing further and calls
            // Delete again, which only deletes the files.
            if (LocalManager.TryRemoveDownload(prototypeId))
            {
                info?.WebClient.CancelAsync();
            }

            LocalManager.DeletePrototype(prototypeId);

            // The progress dialog is dismissed on the UI thread, and only when an activity is
            // given and not yet destroyed.
            if (activity != null && !activity.IsDestroyed) 
            {
                activity.RunOnUiThread(() =>
                {
                    dialog?.Dismiss();
                });
            }
        }

        public static ShortcutDisplayInfo GetShortcutDisplayInfo(LocalShortcutSettings settings)
        {
            // Reads the sitemap JSON stored with the prototype and pairs it with the shortcut for
            // display.
            var filePath = LocalManager.GetInfoFilePath(settings.TargetPrototypeId);
            // A missing file or bad JSON throws to the caller.
            var json = File.ReadAllText(filePath);
            var sitemap = JsonConvert.DeserializeObject<Sitemap>(json);
            return new ShortcutDisplayInfo
            {
                Shortcut = settings.Shortcut,
                Sitemap = sitemap
            };
        }

        /// <summary>
        /// One object kept in LocalManager's tables carries the shared download state plus the
        /// WebClient and the UI holder, so every callback reaches them through info.
        /// </summary>
        public class AndroidDownloadInfo : DownloadInfo
        {
            public WebClient WebClient { get; set; }
            public DownloadUiObjects UiObjects { get; set; }
        }

        /// <summary>
        /// This holder lets the reconnect methods replace the fragment while the download or unzip
        /// keeps its reference to the holder.
        /// </summary>
        public class DownloadUiObjects
        {
            public LocalPrototypeListFragment Fragment { get; set; }

            public DownloadUiObjects(LocalPrototypeListFragment fragment)
            {
                Fragment = fragment;
            }
        }
    }
}
