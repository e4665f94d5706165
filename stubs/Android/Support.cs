// Stand-in for the Android support libraries (v4 and v7): fragment activities and fragments with their manager and back
// stack, dialog fragments, the view pager, swipe-to-refresh, the toolbar as action bar, AppCompat alert dialogs,
// RecyclerView and ContextCompat.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class FragmentActivity : Activity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }

        /// <summary>Pops the fragment back stack first, then leaves.</summary>
        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public View View { get; internal set; }

        public string Tag { get; internal set; }

        public Resources Resources => Phone.Resources;

        public bool RetainInstance { get; set; }

        public Bundle Arguments { get; set; }

        /// <summary>Added, with its view in a window on the screen.</summary>
        public bool IsVisible => Activity != null && View != null && View.Root.Owner != null;

        internal int ContainerId;
        internal bool Created;

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }
    }

    public class DialogFragment : Fragment
    {
        public const int StyleNoFrame = 2;

        public Dialog Dialog { get; internal set; }

        /// <summary>
        /// Theme is always 0 and SetStyle ignores both arguments, unlike Android, where SetStyle
        /// sets the dialog's style and theme.
        /// </summary>
        public int Theme => 0;

        public void SetStyle(int style, int theme)
        {
        }

        public override void OnStart()
        {
            base.OnStart();
            Dialog?.Show();
        }

        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public void Dismiss() => Dialog?.Dismiss();
    }

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        private class BackStackRecord
        {
            public Fragment Added;
            public List<Fragment> Removed;
        }

        private readonly FragmentActivity _Activity;
        private readonly List<Fragment> _Fragments = new List<Fragment>();
        private readonly List<BackStackRecord> _BackStack = new List<BackStackRecord>();

        internal FragmentManager(FragmentActivity activity)
        {
            _Activity = activity;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => _Fragments.LastOrDefault(f => f.Tag == tag);

        /// <summary>Pops back to the entry named name; null with PopBackStackInclusive empties the stack.</summary>
        public void PopBackStack(string name, int flags) => Phone.Looper.Post(_ =>
        {
            // Every entry is popped whatever name and flags are, unlike Android, which stops at
            // the entry named name and keeps it unless PopBackStackInclusive is given.
            while (_BackStack.Count > 0 && PopBackStackImmediate())
            {
            }
        }, null);

        public bool PopBackStackImmediate()
        {
            if (_BackStack.Count == 0)
            {
                return false;
            }
            var record = _BackStack[_BackStack.Count - 1];
            _BackStack.RemoveAt(_BackStack.Count - 1);
            Remove(record.Added);
            foreach (var fragment in record.Removed)
            {
                ShowView(fragment);
            }
            return true;
        }

        internal void Execute(int containerId, Fragment fragment, string tag, Fragment remove, bool addToBackStack)
        {
            if (remove != null)
            {
                Remove(remove);
            }
            if (fragment is DialogFragment dialogFragment && containerId == 0)
            {
                Attach(fragment, tag, 0);
                dialogFragment.Dialog = new Dialog(_Activity);
                dialogFragment.Dialog.DismissEvent += (s, e) => Remove(fragment);
                var content = fragment.OnCreateView(_Activity.LayoutInflater, null, null);
                dialogFragment.Dialog.SetContentView(content);
                fragment.View = content;
                fragment.OnActivityCreated(null);
                fragment.OnStart();
                fragment.OnResume();
                return;
            }
            if (fragment == null)
            {
                return;
            }
            var shown = _Fragments.Where(f => f.ContainerId == containerId && f.View != null).ToList();
            foreach (var old in shown)
            {
                if (addToBackStack)
                {
                    HideView(old);
                }
                else
                {
                    Remove(old);
                }
            }
            if (addToBackStack)
            {
                _BackStack.Add(new BackStackRecord { Added = fragment, Removed = shown });
            }
            Attach(fragment, tag, containerId);
            ShowView(fragment);
        }

        /// <summary>A view pager's page: shown in the pager itself.</summary>
        internal void ShowPage(Fragment fragment, Fragment previous, ViewGroup pager)
        {
            if (previous != null)
            {
                Remove(previous);
            }
            Attach(fragment, null, pager.Id);
            ShowView(fragment, pager);
        }

        private void Attach(Fragment fragment, string tag, int containerId)
        {
            fragment.Activity = _Activity;
            fragment.Tag = tag;
            fragment.ContainerId = containerId;
            _Fragments.Add(fragment);
            if (!fragment.Created)
            {
                fragment.Created = true;
                fragment.OnCreate(null);
            }
        }

        private void ShowView(Fragment fragment, ViewGroup container = null)
        {
            container = container ?? _Activity.FindViewById<ViewGroup>(fragment.ContainerId);
            fragment.View = fragment.OnCreateView(_Activity.LayoutInflater, container, null);
            if (fragment.View != null)
            {
                container.AddView(fragment.View);
            }
            fragment.OnActivityCreated(null);
            fragment.OnStart();
            fragment.OnResume();
        }

        private void HideView(Fragment fragment)
        {
            fragment.OnPause();
            fragment.OnStop();
            if (fragment.View?.Parent is ViewGroup parent)
            {
                parent.RemoveView(fragment.View);
            }
            fragment.View = null;
        }

        private void Remove(Fragment fragment)
        {
            if (!_Fragments.Remove(fragment))
            {
                return;
            }
            (fragment as DialogFragment)?.Dialog?.Dismiss();
            HideView(fragment);
            fragment.Activity = null;
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _Manager;
        private int _ContainerId;
        private Fragment _Fragment;
        private string _Tag;
        private Fragment _Remove;
        private bool _AddToBackStack;

        internal FragmentTransaction(FragmentManager manager)
        {
            _Manager = manager;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            // Each transaction keeps one fragment to add and one to remove, so a second Replace,
            // Add or Remove overwrites the first, whereas Android runs every operation in order.
            _ContainerId = containerViewId;
            _Fragment = fragment;
            _Tag = tag;
            return this;
        }

        internal FragmentTransaction Add(DialogFragment fragment, string tag)
        {
            _Fragment = fragment;
            _Tag = tag;
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            _Remove = fragment;
            return this;
        }

        public FragmentTransaction AddToBackStack(string name)
        {
            // The name is ignored here, while Android records it on the back stack entry so
            // PopBackStack can find it.
            _AddToBackStack = true;
            return this;
        }

        /// <summary>Runs on the UI thread after the current work, as on Android.</summary>
        public int Commit()
        {
            Phone.Looper.Post(_ => _Manager.Execute(_ContainerId, _Fragment, _Tag, _Remove, _AddToBackStack), null);
            // Always 0, unlike Android, which returns the back stack entry's id after
            // AddToBackStack and a negative number otherwise.
            return 0;
        }
    }

    public abstract class FragmentStatePagerAdapter : V4.View.PagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            Manager = fm;
        }

        internal FragmentManager Manager { get; }

        public abstract Fragment GetItem(int position);
    }
}

namespace Android.Support.V4.View
{
    using View = Android.Views.View;

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
    }

    /// <summary>Shows the page at CurrentItem, made from its adapter's fragment.</summary>
    public class ViewPager : ViewGroup
    {
        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        private PagerAdapter _Adapter;
        private V4.App.Fragment _Page;
        private int _CurrentItem;
        private bool _Dirty;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PagerAdapter Adapter
        {
            get => _Adapter;
            set
            {
                _Adapter = value;
                _Dirty = true;
            }
        }

        public int CurrentItem
        {
            get => _CurrentItem;
            set => SetCurrentItem(value, false);
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            item = Math.Max(0, Math.Min(item, (_Adapter?.Count ?? 1) - 1));
            if (item != _CurrentItem)
            {
                _CurrentItem = item;
                _Dirty = true;
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
        }

        internal override bool Layout()
        {
            if (!_Dirty || !(_Adapter is V4.App.FragmentStatePagerAdapter adapter))
            {
                return false;
            }
            _Dirty = false;
            // Only the current page's fragment exists here and the previous one is removed,
            // whereas Android's ViewPager also keeps neighbouring pages up to its offscreen limit,
            // one by default.
            var page = adapter.GetItem(_CurrentItem);
            adapter.Manager.ShowPage(page, _Page, this);
            _Page = page;
            return true;
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        public void SetColorSchemeResources(params int[] colorResIds)
        {
        }

        /// <summary>The user pulls the list down.</summary>
        internal void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        internal bool HomeAsUp;

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;

        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }
    }

    public class AppCompatActivity : V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar argument is ignored, while Android makes the given toolbar act as the action
        /// bar.
        /// </summary>
        public void SetSupportActionBar(V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar();
    }

    public class AlertDialog : Dialog
    {
        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _Dialog;

            public Builder(Context context)
            {
                _Dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                _Dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _Dialog.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                _Dialog.SetContentView(view);
                return this;
            }

            private Builder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                _Dialog.Buttons[which] = (new Button(_Dialog.Context) { Text = text }, handler);
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Negative, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(DialogButtonType.Neutral, text, handler);

            /// <summary>
            /// Returns the one dialog the builder has been filling, so calling Create twice gives
            /// the same dialog, unlike Android, which makes a new one on each call.
            /// </summary>
            public AlertDialog Create() => _Dialog;
        }

        internal string Title;
        internal string Message;
        internal readonly Dictionary<DialogButtonType, (Button Button, EventHandler<DialogClickEventArgs> Handler)> Buttons = new Dictionary<DialogButtonType, (Button, EventHandler<DialogClickEventArgs>)>();

        private AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Buttons exist as soon as the builder sets them here, while Android returns null until
        /// the dialog's views are created, which happens when it is shown.
        /// </summary>
        public Button GetButton(int whichButton) => Buttons.TryGetValue((DialogButtonType)whichButton, out var button) ? button.Button : null;

        /// <summary>A button with Click handlers runs only those; otherwise the builder's listener runs and the dialog closes.</summary>
        internal void Press(DialogButtonType which)
        {
            var (button, handler) = Buttons[which];
            if (button.HasOnClickListeners)
            {
                button.CallOnClick();
                return;
            }
            handler?.Invoke(this, new DialogClickEventArgs((int)which));
            Dismiss();
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>Binds a holder for every position of its adapter.</summary>
    public class RecyclerView : ViewGroup
    {
        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder)
            {
            }

            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder)
            {
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        private Adapter _Adapter;
        private bool _Dirty;

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool HasFixedSize { get; set; }

        /// <summary>
        /// The layout manager is ignored here and LinearLayoutManager.ScrollToPositionWithOffset
        /// does nothing, while on Android the layout manager positions and scrolls the rows.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout)
        {
        }

        public void SetAdapter(Adapter adapter)
        {
            _Adapter = adapter;
            _Dirty = true;
        }

        internal override bool Layout()
        {
            if (!_Dirty || _Adapter == null)
            {
                return false;
            }
            _Dirty = false;
            RemoveAllViews();
            // Every item is created, bound and added at once, with no recycling, whereas Android's
            // RecyclerView binds only the positions on screen and reuses holders.
            for (var i = 0; i < _Adapter.ItemCount; i++)
            {
                var holder = _Adapter.OnCreateViewHolder(this, _Adapter.GetItemViewType(i));
                _Adapter.OnBindViewHolder(holder, i);
                AddView(holder.ItemView);
                _Adapter.OnViewAttachedToWindow(holder);
            }
            return true;
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }

        public void ScrollToPositionWithOffset(int position, int offset)
        {
        }
    }
}
