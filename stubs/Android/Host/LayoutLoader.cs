// Part of the Android stand-in: LayoutInflater's work, reading Resources/layout/NAME.xml into views.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    internal static class LayoutLoader
    {
        public static readonly XNamespace ANDROID = "http://schemas.android.com/apk/res/android";
        private static readonly string[] SHORT_NAMESPACES = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        public static View Inflate(Context context, int layoutId)
        {
            var (kind, name) = ResourceTable.Name(layoutId);
            if (kind != "layout")
            {
                throw new Content.Res.Resources.NotFoundException($"Resource ID #0x{layoutId:x} is not a layout");
            }
            return Create(context, XDocument.Load(ResourceTable.FilePath("layout", name, ".xml")).Root);
        }

        private static View Create(Context context, XElement element)
        {
            var type = ViewType(element.Name.LocalName);
            var withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            // Views are built with a null attribute set, unlike Android's LayoutInflater, which
            // hands each view the element's attributes; here only the id, background, visibility,
            // text, hint and compound drawable attributes below reach the view.
            var view = (View)(withAttributes != null ? withAttributes.Invoke(new object[] { context, null }) : Activator.CreateInstance(type, context));
            view.Id = IdOf((string)element.Attribute(ANDROID + "id"));
            var background = (string)element.Attribute(ANDROID + "background");
            if (background != null)
            {
                view.Background = view.Resources.GetDrawable(Reference(background));
            }
            switch ((string)element.Attribute(ANDROID + "visibility"))
            {
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
            }
            if (view is TextView text)
            {
                text.Text = Text((string)element.Attribute(ANDROID + "text"));
                text.Hint = Text((string)element.Attribute(ANDROID + "hint"));
                var drawables = new[] { "drawableLeft", "drawableTop", "drawableRight", "drawableBottom" }.Select(a => (string)element.Attribute(ANDROID + a))
                    .Select(d => d == null ? null : view.Resources.GetDrawable(Reference(d))).ToArray();
                text.SetCompoundDrawables(drawables[0], drawables[1], drawables[2], drawables[3]);
            }
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Create(context, child));
            }
            return view;
        }

        /// <summary>Short names are framework views; dotted names are Java-style (android.support.v7.widget.Toolbar) or C# names.</summary>
        private static Type ViewType(string name)
        {
            var candidates = name.Contains('.')
                ? new[] { name, string.Join(".", name.Split('.').Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1))) }
                : SHORT_NAMESPACES.Select(n => n + name).ToArray();
            // An unknown class gives InvalidOperationException here, whereas Android's inflater
            // throws InflateException.
            return candidates.SelectMany(c => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c))).FirstOrDefault(t => t != null)
                ?? throw new InvalidOperationException($"Binary XML: error inflating class {name}");
        }

        /// <summary>The id of a reference such as @+id/name, @drawable/name or @color/name.</summary>
        private static int Reference(string value) => ResourceTable.Id(value.Substring(1, value.IndexOf('/') - 1).TrimStart('+'), value.Substring(value.IndexOf('/') + 1));

        public static int IdOf(string value) => value == null ? 0 : Reference(value);

        public static string Text(string value) => value != null && value.StartsWith("@string/", StringComparison.Ordinal) ? ResourceTable.Value("string", value.Substring("@string/".Length)) : value;
    }
}
