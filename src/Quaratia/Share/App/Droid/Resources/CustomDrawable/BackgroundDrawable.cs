/*
 * Paints a full-size background: a vertical gradient (three grays in the light version, dodger
 * blue to blue otherwise), a translucent dark band across the top, and a faint light triangle at
 * the bottom. Alpha and colour filter set from outside apply only to the gradient paint, not to
 * the two overlay paints.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Quaratia.Share.App.Droid.Fragment;
using Quaratia.Share.App.Droid.Utilities;
using Newtonsoft.Json;

namespace Quaratia.Share.App.Droid.Resources.CustomDrawable
{
    public class BackgroundDrawable : Drawable
    {
        private readonly Paint _Paint;
        private readonly bool _LightVersion;
        private readonly Context _Context;

        public BackgroundDrawable(Context context, bool lighterBackground = false)
        {
            _Paint = new Paint();
            _LightVersion = lighterBackground;
            _Context = context;
        }

        public override void SetAlpha(int alpha)
        {
            _Paint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter colorFilter)
        {
            _Paint.SetColorFilter(colorFilter);
        }

        /// <summary>
        /// The gradient's colours are partly transparent.
        /// </summary>
        public override int Opacity => (int)Format.Translucent;

        public override void Draw(Canvas canvas)
        {
            // Shapes are drawn from (0,0) with the bounds' size, and the gradient runs from top to
            // bottom over that height.
            int width = Bounds.Width();
            int height = Bounds.Height();

            LinearGradient linGrad;
            if (_LightVersion)
            {
                // With null positions the three colours are spread evenly: clear at the top, the
                // middle gray at half height, the lighter gray at the bottom.
                linGrad = new LinearGradient(0, 0, 0, height, new int[] {
                    ContextCompat.GetColor(_Context, Resource.Color.grayLighterClear),
                    ContextCompat.GetColor(_Context, Resource.Color.grayLighter),
                    ContextCompat.GetColor(_Context, Resource.Color.grayLight) },
                    null, Shader.TileMode.Mirror);
            }
            else
            {
                linGrad = new LinearGradient(0, 0, 0, height, AndroidController.GetColor(_Context, Resource.Color.dodgerBlue), AndroidController.GetColor(_Context, Resource.Color.blue), Shader.TileMode.Mirror);
            }
            _Paint.SetShader(linGrad);
            canvas.DrawRect(0, 0, width, height, _Paint);

            //This is the top band
            Path path = new Path();
            path.LineTo(0, (float)(height * .29));
            path.LineTo(width, (float)(height * .76));
            path.LineTo(width, 0);
            path.LineTo(0, 0);
            path.Close();
            Paint shadow = new Paint();
            // Alpha 50 of 255 makes the dark band roughly 20% opaque.
            shadow.SetARGB(50, 41, 41, 41);
            shadow.SetColorFilter(new PorterDuffColorFilter(shadow.Color, PorterDuff.Mode.Multiply));
            canvas.DrawPath(path, shadow);

            //This is the bottom band
            Path bottomTriangle = new Path();
            Paint bottomShading = new Paint();
            bottomTriangle.MoveTo(0, height);
            // For a height of 1000 the triangle runs from the bottom-left corner to the right edge
            // at 520 and down to the bottom-right corner.
            bottomTriangle.LineTo(width, (float)(height * .52));
            bottomTriangle.LineTo(width, height);
            bottomTriangle.LineTo(0, height);
            bottomTriangle.Close();
            // Alpha 14 of 255 leaves the white triangle only faintly visible.
            bottomShading.SetARGB(14, 255, 255, 255);
            bottomShading.SetColorFilter(AndroidController.ScreenFilter((int)bottomShading.Color));
            canvas.DrawPath(bottomTriangle, bottomShading);
        }
    }
}
