/*
 * Stateless helpers: a support-library alert builder, margin changes on views with margin layout
 * parameters, and colour lookups and a Screen-mode filter built from ARGB ints.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Views;

namespace Quaratia.Share.App.Droid.Utilities
{
    /// <summary>
    /// Small view and dialog helpers shared by the activities, adapters and drawables.
    /// </summary>
    public static class AndroidController
    {
        public static Android.Support.V7.App.AlertDialog.Builder GetAlertBuilder(Context context)
        {
            return new Android.Support.V7.App.AlertDialog.Builder(context);
        }

        /// <summary>
        /// -1 leaves a side as it is; with setOnlyIfLess a side changes only to a smaller margin.
        /// </summary>
        public static void UpdateViewMargins(View view, int left, int top, int right, int bottom, bool setOnlyIfLess = false)
        {
            // Views whose layout parameters carry no margins are left untouched.
            if (!(view.LayoutParameters is ViewGroup.MarginLayoutParams margins))
            {
                return;
            }
            margins.LeftMargin = NewMargin(margins.LeftMargin, left, setOnlyIfLess);
            margins.TopMargin = NewMargin(margins.TopMargin, top, setOnlyIfLess);
            margins.RightMargin = NewMargin(margins.RightMargin, right, setOnlyIfLess);
            margins.BottomMargin = NewMargin(margins.BottomMargin, bottom, setOnlyIfLess);
            // Setting the parameters back makes the view lay out again with the new margins.
            view.LayoutParameters = margins;
        }

        private static int NewMargin(int current, int wanted, bool setOnlyIfLess)
        {
            // With a current margin of 16: wanted 8 gives 8; wanted 24 gives 24, or 16 when
            // setOnlyIfLess is set; wanted -1 gives 16 in both modes.
            if (wanted == -1 || (setOnlyIfLess && wanted >= current))
            {
                return current;
            }
            return wanted;
        }

        public static Color GetColor(Context context, int colorId)
        {
            // ContextCompat resolves the id to an ARGB int on every API level.
            return new Color(ContextCompat.GetColor(context, colorId));
        }

        public static ColorFilter ScreenFilter(int color)
        {
            return new PorterDuffColorFilter(new Color(color), PorterDuff.Mode.Screen);
        }
    }
}
