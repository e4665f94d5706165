/*
 * Shows one page of a walkthrough chosen by a step number: step 0 leaves the welcome layout as
 * inflated, and steps 1 to 3 set their own image and text. The step is also stored in Arguments,
 * so a fragment rebuilt through the default constructor reads the same step back in OnCreateView.
 * After the first layout pass, the walkthrough text is shrunk in 2 px steps until the text and its
 * top compound drawable fit inside the parent frame.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;

namespace Quaratia.Share.App.Droid.Fragment
{
	public class WalkThroughFragment : Android.Support.V4.App.Fragment
	{
		private const string STEP_KEY = "step";
		private int _Step;

		public WalkThroughFragment()
		{
			// With no Arguments a default-constructed fragment shows the welcome screen.
			_Step = 0;
		}

		public WalkThroughFragment(int step)
		{
			_Step = step;
			// The arguments are handed back to a fragment rebuilt with the default constructor.
			Arguments = new Bundle();
			Arguments.PutInt(STEP_KEY, step);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
		 Bundle savedInstanceState)
		{
			// Arguments take priority; if they are null or lack the key, the field value is kept.
			_Step = Arguments?.GetInt(STEP_KEY, _Step) ?? _Step;
			var view = inflater.Inflate(Resource.Layout.walkthrough_item, container, false);
			// Subscribed before the welcome-screen return so text fitting also runs for step 0.
			view.ViewTreeObserver.GlobalLayout += ViewTreeObserver_GlobalLayout;


			if (_Step == 0)
			{ // Welcome screen
				return view;
			}
			// Else, walk through screens
			var walkThroughText = view.FindViewById<TextView>(Resource.Id.walkThroughText);
			var walkThroughImage = view.FindViewById<ImageView>(Resource.Id.walkThroughImage);
			// Clearing the compound drawables means imageHeight is 0 when fitting steps 1 to 3.
			view.FindViewById<TextView>(Resource.Id.walkThroughMobileText).Visibility = ViewStates.Gone;
			walkThroughText.SetCompoundDrawables(null, null, null, null);

			// A step above 3 keeps the inflated image and text, with the mobile text hidden and
			// the drawables cleared.
			switch (_Step)
			{
				case 1:
					walkThroughImage.SetImageResource(Resource.Drawable.walkthrough1);
					walkThroughText.Text = container.Context.GetString(Resource.String.walkthrough_flows);
					break;
				case 2:
					walkThroughImage.SetImageResource(Resource.Drawable.walkthrough2);
					walkThroughText.Text = container.Context.GetString(Resource.String.walkthrough_comments);
					break;
				case 3:
					walkThroughImage.SetImageResource(Resource.Drawable.walkthrough3);
					walkThroughText.Text = container.Context.GetString(Resource.String.walkthrough_ready);
					break;
			}

			return view;
		}

		public void ViewTreeObserver_GlobalLayout(object sender, EventArgs e)
		{
			// The view may already be destroyed by the time the layout callback runs.
			if (View == null)
			{
				return;
			}
			if (View.ViewTreeObserver.IsAlive)
			{
				// Unsubscribing here makes fitting run only on the first layout pass.
				View.ViewTreeObserver.GlobalLayout -= ViewTreeObserver_GlobalLayout;
			}
			try
			{
				var current = View.FindViewById<TextView>(Resource.Id.walkThroughText);
				var bigLayout = current.Parent as FrameLayout;
				int availableHeight = bigLayout.Height - 20;
				// StaticLayout measures the wrapped text height at the frame width minus 20, with
				// the TextView's own paint and line spacing.
				var layout = new StaticLayout(current.Text, current.Paint, bigLayout.Width - 20, Android.Text.Layout.Alignment.AlignCenter, current.LineSpacingMultiplier, current.LineSpacingExtra, true);
				float textSize = current.TextSize;
				// Index 1 is the top compound drawable, whose height counts against the available
				// space.
				var image = current.GetCompoundDrawables()?[1];
				int imageHeight = image == null ? 0 : image.IntrinsicHeight;
				// For example, with 500 px available, text 420 px high and a 100 px image, 520
				// exceeds 500, so the size drops by 2 px and the text is measured again; the loop
				// ends when it fits or the size reaches 2.
				while (availableHeight < layout.Height + imageHeight + current.CompoundDrawablePadding && textSize > 2)
				{
					textSize -= 2;
					// TextSize is in pixels, so the new size is set in pixels too.
					current.SetTextSize(ComplexUnitType.Px, textSize);
					layout = new StaticLayout(current.Text, current.Paint, bigLayout.Width - 20, Android.Text.Layout.Alignment.AlignCenter, current.LineSpacingMultiplier, current.LineSpacingExtra, true);
				}
			}
			catch { }
		}

		public static WalkThroughFragment GetFragmentStep(int step)
		{
			return new WalkThroughFragment(step);
		}
	}
}
