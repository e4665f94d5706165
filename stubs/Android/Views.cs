// Stand-in for Android.Views and Android.Views.InputMethods: the view tree, inflation, menus, windows, touch events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        HideNavigation = 2,
        Fullscreen = 4,
        ImmersiveSticky = 4096,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    [Flags]
    public enum SoftInput
    {
        StateHidden = 2,
        AdjustResize = 16,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
    }

    public interface IViewParent
    {
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; private set; }

        public long EventTime { get; private set; }

        /// <summary>
        /// Keeps only the action and event time; Android's Obtain also records x, y and meta state.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent { Action = action, EventTime = eventTime };
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        /// <summary>
        /// Fixed at true, and nothing here raises GlobalLayout; on Android the event fires after
        /// layout passes.
        /// </summary>
        public bool IsAlive => true;

        public event EventHandler GlobalLayout;
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, WrapContent)
        {
        }

        public float DimAmount { get; set; }

        public void CopyFrom(WindowManagerLayoutParams other)
        {
            Width = other.Width;
            Height = other.Height;
            DimAmount = other.DimAmount;
        }
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        /// <summary>
        /// Empty, like AddFlags below; Android applies the soft-input mode and window flags to the
        /// window.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode)
        {
        }

        public void AddFlags(WindowManagerFlags flags)
        {
        }
    }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener
        {
        }

        public class LayoutChangeEventArgs : EventArgs
        {
        }

        public class SystemUiVisibilityChangeEventArgs : EventArgs
        {
        }

        private ViewStates _Visibility;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public Context Context { get; }

        public int Id { get; set; }

        public Java.Lang.Object Tag { get; set; }

        public virtual ViewStates Visibility
        {
            get => _Visibility;
            set => _Visibility = value;
        }

        public bool Enabled { get; set; } = true;

        public bool Clickable { get; set; } = true;

        public bool Pressed { get; set; }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.MarginLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public IViewParent Parent { get; internal set; }

        /// <summary>
        /// Always 0 here, as are Width, Height and Bottom; on Android they follow layout.
        /// </summary>
        public int Top => 0;

        public int Width => 0;

        public int Height => 0;

        public int Bottom => 0;

        public Resources Resources => Context.Resources;

        public IBinder WindowToken => null;

        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        public ViewStates WindowVisibility => ViewStates.Visible;

        public StatusBarVisibility SystemUiVisibility { get; set; }

        /// <summary>The activity or dialog whose window this view roots, if it is a root.</summary>
        internal object Owner;

        internal View Root => Parent is View parent ? parent.Root : this;

        public event EventHandler Click;

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public event EventHandler<SystemUiVisibilityChangeEventArgs> SystemUiVisibilityChange;

        public bool HasOnClickListeners => Click != null;

        /// <summary>
        /// Ignores the listener and drops every Click handler; on Android the given listener
        /// becomes the click listener.
        /// </summary>
        public void SetOnClickListener(IOnClickListener listener) => Click = null;

        public bool CallOnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        /// <summary>A touch: only an enabled, clickable view reacts.</summary>
        internal bool Touch() => Enabled && Clickable && CallOnClick();

        public bool RequestFocus()
        {
            Phone.Focus = this;
            return true;
        }

        public void ClearFocus()
        {
            if (Phone.Focus == this)
            {
                Phone.Focus = null;
            }
        }

        public void SetBackgroundResource(int resid) => Background = Resources.GetDrawable(resid);

        /// <summary>
        /// Always false; Android's base version returns true for a clickable view.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

        public T FindViewById<T>(int id) where T : View => (T)Descendants().FirstOrDefault(v => v.Id == id);

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        internal IEnumerable<View> Descendants()
        {
            yield return this;
            foreach (var descendant in Children.SelectMany(c => c.Descendants()))
            {
                yield return descendant;
            }
        }

        /// <summary>Work the host's layout pass does for this view (lists lay out their rows).</summary>
        internal virtual bool Layout() => false;
    }

    public class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }

        private readonly List<View> _Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        internal override IEnumerable<View> Children => _Children;

        public int ChildCount => _Children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _Children.Count ? _Children[index] : null;

        /// <summary>
        /// No check for an existing parent; Android throws if the child already has one.
        /// </summary>
        public void AddView(View child)
        {
            child.Parent = this;
            _Children.Add(child);
        }

        public void RemoveView(View child)
        {
            child.Parent = null;
            _Children.Remove(child);
        }

        public void RemoveAllViews()
        {
            foreach (var child in _Children)
            {
                child.Parent = null;
            }
            _Children.Clear();
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context _Context;

        public LayoutInflater(Context context)
        {
            _Context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// Returns the inflated view even when attached, and a null root with attachToRoot true
        /// throws here; Android returns the root when attaching and skips attaching without one.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = LayoutLoader.Inflate(_Context, resource);
            if (attachToRoot)
            {
                root.AddView(view);
            }
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        string Title { get; }
    }

    public interface IMenu
    {
    }

    public class MenuInflater : Java.Lang.Object
    {
        /// <summary>Reads Resources/menu/NAME.xml into the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var xml = XDocument.Load(ResourceTable.FilePath("menu", ResourceTable.Name(menuRes).Name, ".xml"));
            foreach (var item in xml.Root.Elements("item"))
            {
                ((Menu)menu).Items.Add(new Menu.Item(LayoutLoader.IdOf((string)item.Attribute(LayoutLoader.ANDROID + "id")), LayoutLoader.Text((string)item.Attribute(LayoutLoader.ANDROID + "title"))));
            }
        }
    }

    internal class Menu : IMenu
    {
        internal class Item : IMenuItem
        {
            public Item(int itemId, string title)
            {
                ItemId = itemId;
                Title = title;
            }

            public int ItemId { get; }

            public string Title { get; }
        }

        internal readonly List<Item> Items = new List<Item>();
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
    }

    public enum ImeAction
    {
        ImeNull = 0,
        Send = 4,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
