// Stand-in for smaller Android namespaces the app imports: Android.Net, Android.Util, Android.Text, Android.Provider,
// Android.Speech.Tts, and namespaces it imports without using a member (Android.Animation, Android.Database,
// Android.Gestures, Android.Views.Animations), each with one type of Android's so the namespace exists.
using System;
using Android.Graphics;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        private readonly string _Text;

        private Uri(string text)
        {
            _Text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public override string ToString() => _Text;
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Px ? value : value * metrics.Density;
    }
}

namespace Android.Text
{
    public class TextPaint : Paint
    {
    }

    public abstract class Layout : Java.Lang.Object
    {
        public sealed class Alignment : Java.Lang.Object
        {
            public static readonly Alignment AlignCenter = new Alignment();
        }

        /// <summary>
        /// Always 0 in this stub, and StaticLayout ignores every constructor argument, while
        /// Android's Layout gives the height of the text laid out at the given width.
        /// </summary>
        public int Height => 0;
    }

    public class StaticLayout : Layout
    {
        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
        {
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ActionVideoCapture = "android.media.action.VIDEO_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Speech.Tts
{
    public enum OperationResult
    {
        Success = 0,
    }
}

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
    }
}

namespace Android.Gestures
{
    public class Gesture : Java.Lang.Object
    {
    }
}

namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
    }
}
