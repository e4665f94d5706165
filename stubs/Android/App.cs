// Stand-in for Android.App: activities and their lifecycle (run by the host in Android.Host.Phone), dialogs, the application.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : Context
    {
    }

    public class Activity : Context
    {
        private View _ContentView;

        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public MenuInflater MenuInflater => new MenuInflater();

        public bool IsDestroyed { get; internal set; }

        public bool IsFinishing { get; internal set; }

        public View CurrentFocus => Phone.Focus != null && Phone.Focus.Root == _ContentView ? Phone.Focus : null;

        internal View ContentView => _ContentView;

        internal IMenu OptionsMenu;
        internal int RequestCode = -1;
        internal Activity Caller;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// OnCreate always receives null here, unlike Android, which passes the saved state when it
        /// recreates an activity.
        /// </summary>
        internal void PerformCreate() => OnCreate(null);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public void SetContentView(View view)
        {
            _ContentView = view;
            view.Owner = this;
        }

        public T FindViewById<T>(int id) where T : View => _ContentView?.FindViewById<T>(id);

        /// <summary>
        /// The feature is not applied here and the call just returns true, unlike Android, which
        /// changes the window's decoration.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void Finish() => Phone.Finish(this);

        public void RunOnUiThread(Action action) => Phone.Looper.RunOnUiThread(action);

        /// <summary>
        /// No transition animation runs here; Android plays the given enter and exit animations.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(this, intent, requestCode);

        public void SetResult(Result resultCode, Intent data = null)
        {
            ResultCode = resultCode;
            ResultData = data;
        }
    }

    /// <summary>A window of its own above the activity; the host shows it while IsShowing.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            Context = context;
        }

        public Context Context { get; }

        public Window Window { get; } = new Window();

        /// <summary>Showing is being among the phone's open dialogs, which also closes those of a destroyed activity.</summary>
        public bool IsShowing => Phone.Dialogs.Contains(this);

        internal bool Cancelable = true;

        internal View ContentView;

        public event EventHandler DismissEvent;

        public void SetContentView(View view)
        {
            ContentView = view;
            view.Owner = this;
        }

        public void SetCancelable(bool flag) => Cancelable = flag;

        /// <summary>
        /// The setting is ignored here; Android closes the dialog on a touch outside it when this
        /// is true.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public virtual void Show()
        {
            if (!IsShowing)
            {
                Phone.Dialogs.Add(this);
            }
        }

        public void Hide() => Phone.Dialogs.Remove(this);

        public void Dismiss()
        {
            if (Phone.Dialogs.Remove(this))
            {
                DismissEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Cancel() => Dismiss();
    }

    public class ProgressDialog : Dialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        internal string Title;
        internal string Message;

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            // The indeterminate argument is ignored here; Android passes it on to the dialog's
            // progress display.
            var dialog = new ProgressDialog(context) { Title = title, Message = message, Cancelable = false };
            dialog.Show();
            return dialog;
        }
    }
}
