// Stand-in for Android.Widget: text fields, buttons, images, progress bars, layouts, lists and adapters, toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        public enum BufferType
        {
            Normal,
            Editable,
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(ImeAction actionId)
            {
                ActionId = actionId;
            }

            public ImeAction ActionId { get; }

            public bool Handled { get; set; }
        }

        private string _Text = "";
        private Drawable[] _CompoundDrawables = new Drawable[4];

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Text
        {
            get => _Text;
            set => _Text = value ?? "";
        }

        public string Hint { get; set; }

        public TextPaint Paint { get; } = new TextPaint();

        public float TextSize { get; private set; } = 42f;

        public float LineSpacingMultiplier => 1f;

        public float LineSpacingExtra => 0f;

        public int CompoundDrawablePadding => 0;

        /// <summary>
        /// Nothing in this stub raises EditorAction; on Android the IME action key does.
        /// </summary>
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(string text, BufferType type) => Text = text;

        /// <summary>
        /// Empty, so the color is ignored.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        /// <summary>
        /// Stores the size as given whatever the unit; Android converts it to pixels by the unit
        /// before TextSize reports it.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) => _CompoundDrawables = new[] { left, top, right, bottom };

        /// <summary>
        /// Unlike Android, the drawables' bounds are not set to their intrinsic sizes first.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => SetCompoundDrawables(left, top, right, bottom);

        public Drawable[] GetCompoundDrawables() => (Drawable[])_CompoundDrawables.Clone();
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>The suggestions offered under the field.</summary>
        public BaseAdapter Adapter { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CompoundButton : Button
    {
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }

        private bool _Checked;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>A change raises CheckedChange; setting the same value does not.</summary>
        public bool Checked
        {
            get => _Checked;
            set
            {
                if (_Checked != value)
                {
                    _Checked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Loads the drawable and discards it; Android shows it in the view.
        /// </summary>
        public void SetImageResource(int resId) => Resources.GetDrawable(resId);

        public void SetColorFilter(Color color)
        {
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Progress { get; set; }

        public bool Indeterminate { get; set; }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private string _Text;

        /// <summary>
        /// Context and duration are ignored, and Show only records the text in Phone.Toasts instead
        /// of displaying it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { _Text = text };

        public void Show() => Phone.Toasts.Add(_Text);
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        internal event Action Changed;

        public abstract int Count { get; }

        public virtual int ViewTypeCount => 1;

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual int GetItemViewType(int position) => 0;

        public virtual bool IsEnabled(int position) => true;

        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        private readonly IList<T> _Items;

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            _Items = objects;
        }

        public override int Count => _Items.Count;

        /// <summary>
        /// Returns the item's string form, where Android's ArrayAdapter returns the item itself.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) => _Items[position]?.ToString();

        public override long GetItemId(int position) => position;

        /// <summary>
        /// Always null, and the resource id given to the constructor is ignored; Android inflates
        /// that resource and sets the item's text in it.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) => null;
    }

    public abstract class AdapterView : ViewGroup
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>Lays out every row of its adapter (the screen is tall enough), then its footers.</summary>
    public class ListView : AdapterView
    {
        private readonly List<View> _Footers = new List<View>();
        private BaseAdapter _Adapter;
        private bool _Dirty;

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public BaseAdapter Adapter
        {
            get => _Adapter;
            set
            {
                if (_Adapter != null)
                {
                    _Adapter.Changed -= Invalidate;
                }
                _Adapter = value;
                if (value != null)
                {
                    value.Changed += Invalidate;
                }
                Invalidate();
            }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public Java.Lang.Object OnItemClickListener => ItemClick == null ? null : this;

        public int FirstVisiblePosition => 0;

        public int LastVisiblePosition => ChildCount - 1;

        public void AddFooterView(View v)
        {
            _Footers.Add(v);
            Invalidate();
        }

        private void Invalidate() => _Dirty = true;

        internal override bool Layout()
        {
            if (!_Dirty)
            {
                return false;
            }
            _Dirty = false;
            RemoveAllViews();
            for (var i = 0; i < (_Adapter?.Count ?? 0); i++)
            {
                // Every row is built fresh with a null convertView; Android recycles rows and
                // builds only the visible ones.
                AddView(_Adapter.GetView(i, null, this));
            }
            foreach (var footer in _Footers)
            {
                AddView(footer);
            }
            return true;
        }

        /// <summary>A touch on row n, as the user taps it; disabled rows ignore it.</summary>
        internal bool PerformItemClick(int position)
        {
            if (_Adapter == null || position < 0 || position >= _Adapter.Count)
            {
                throw new CommandException($"the list has {_Adapter?.Count ?? 0} rows");
            }
            if (!_Adapter.IsEnabled(position) || ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, GetChildAt(position), position, _Adapter.GetItemId(position)));
            return true;
        }
    }
}
