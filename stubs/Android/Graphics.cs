// Stand-in for Android.Graphics and Android.Graphics.Drawables: colours are real, drawing is accepted and shows nothing.
using System;
using System.Globalization;

namespace Android.Graphics
{
    public enum Format
    {
        Translucent = -3
    }

    public struct Color
    {
        private readonly int _Argb;

        public Color(int argb)
        {
            _Argb = argb;
        }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public int ToArgb() => _Argb;

        public static explicit operator int(Color color) => color._Argb;

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            var value = uint.Parse(hex, NumberStyles.HexNumber);
            return new Color(unchecked((int)(hex.Length == 6 ? 0xFF000000 | value : value)));
        }
    }

    public class Rect : Java.Lang.Object
    {
        /// <summary>
        /// Always 0 here, for Height too; Android returns the rectangle's width from its edges.
        /// </summary>
        public int Width() => 0;

        public int Height() => 0;
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            public static readonly Mode Multiply = new Mode();
            public static readonly Mode Screen = new Mode();
        }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
        }
    }

    public class Shader : Java.Lang.Object
    {
        public sealed class TileMode : Java.Lang.Object
        {
            public static readonly TileMode Clamp = new TileMode();
            public static readonly TileMode Mirror = new TileMode();
        }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
        }

        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
        {
        }
    }

    public class Paint : Java.Lang.Object
    {
        public int Alpha { get; set; } = 255;

        public Color Color { get; set; }

        public bool UnderlineText { get; set; }

        public void SetARGB(int a, int r, int g, int b) => Color = new Color((a << 24) | (r << 16) | (g << 8) | b);

        /// <summary>
        /// The filter is returned but not kept, so drawing is unaffected; Android stores it on the
        /// paint.
        /// </summary>
        public ColorFilter SetColorFilter(ColorFilter filter) => filter;

        public Shader SetShader(Shader shader) => shader;
    }

    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y)
        {
        }

        public void LineTo(float x, float y)
        {
        }

        public void Close()
        {
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
        {
        }

        public void DrawPath(Path path, Paint paint)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; } = new Rect();

        public virtual int IntrinsicHeight => 0;

        public abstract int Opacity { get; }

        public abstract void Draw(Canvas canvas);

        public abstract void SetAlpha(int alpha);

        public abstract void SetColorFilter(ColorFilter colorFilter);

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => SetColorFilter(new PorterDuffColorFilter(color, mode));

        public Drawable Mutate() => this;
    }

    /// <summary>A drawable resource: art is a blank placeholder here.</summary>
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        internal int Alpha { get; private set; } = 255;

        /// <summary>
        /// Gives the alpha (0 to 255) here, while Android returns a pixel-format constant such as
        /// Format.Translucent.
        /// </summary>
        public override int Opacity => Alpha;

        public override void Draw(Canvas canvas)
        {
        }

        public override void SetAlpha(int alpha) => Alpha = alpha;

        public override void SetColorFilter(ColorFilter colorFilter)
        {
        }
    }

    public class ColorDrawable : BitmapDrawable
    {
        /// <summary>
        /// The colour is dropped here; Android's ColorDrawable keeps it and fills its bounds with
        /// it.
        /// </summary>
        public ColorDrawable(Color color) : base("color")
        {
        }
    }
}
