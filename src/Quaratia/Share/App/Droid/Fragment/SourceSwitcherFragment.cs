/*
 * Provides a cloud/local switch made of two ToggleButtons plus a login button, inflated from
 * SourceSwitcher. Choosing local from any other activity starts LocalListActivity, and choosing
 * cloud while in LocalListActivity finishes it. The host can force the state with SetLocalOn or
 * SetCloudOn. These find the buttons through the activity, so they work only once the fragment's
 * view is attached.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Quaratia.Share.App.Droid.Activity;
using Java.Lang;
using Exception = System.Exception;
using Service = GalreRo.Service;

namespace Quaratia.Share.App.Droid.Fragment
{
	public class SourceSwitcherFragment : Android.App.Fragment
	{
		protected string PastCloudActivity;

		//Overridden Views
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, 
			Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.SourceSwitcher, container, false);

			ToggleButton cloudButton = view.FindViewById<ToggleButton> (Resource.Id.cloudToggle);
			ToggleButton localButton = view.FindViewById<ToggleButton> (Resource.Id.localToggle);
			Button loginButton = view.FindViewById<Button> (Resource.Id.localOnlyLoginButton);
			//If not logged in, and in LoginActivity, show only the login button and remove local/cloud toggles.
			if (!Service.ValdeRo.IsLoggedIn && Activity.GetType () == typeof(LoginActivity)) {
				loginButton.Visibility = ViewStates.Visible;
				cloudButton.Visibility = ViewStates.Gone;
				localButton.Visibility = ViewStates.Gone;
			} else
			{
				loginButton.Visibility = ViewStates.Gone;
				cloudButton.Visibility = ViewStates.Visible;
				localButton.Visibility = ViewStates.Visible;
			}
			// A fresh view starts on cloud.
			if (!cloudButton.Checked && !localButton.Checked) {
				cloudButton.Checked = true;
				localButton.Checked = false;
			}

			//Send to event handlers
			cloudButton.Click += delegate {
				CloudButton_SegmentControl(cloudButton, localButton);
			};

			localButton.Click += delegate {
				LocalButton_SegmentControl(cloudButton, localButton);
			};

			loginButton.Click += delegate {
				LocalButton_SegmentControl(cloudButton, localButton);
			};

			return view;
		}

		//First need to send to LocalListActivity
		public void SetLocalOn()
		{
			ToggleButton cloudButton = Activity.FindViewById<ToggleButton> (Resource.Id.cloudToggle);
			ToggleButton localButton = Activity.FindViewById<ToggleButton> (Resource.Id.localToggle);
			cloudButton.Checked = false;
			localButton.Checked = true;
		}

		public void SetCloudOn()
		{
			ToggleButton cloudButton = Activity.FindViewById<ToggleButton> (Resource.Id.cloudToggle);
			ToggleButton localButton = Activity.FindViewById<ToggleButton> (Resource.Id.localToggle);
			cloudButton.Checked = true;
			localButton.Checked = false;
		}

		//In case swapping from a local list activity where variables have been lost.
		public void SetPastCloudActivity(string activity)
		{
			PastCloudActivity = activity;
		}
		

		//If both are unchecked, check cloud
		//If both are checked, uncheck local
		private void CloudButton_SegmentControl(ICheckable cloudBtn, ICheckable localBtn)
		{
			// A ToggleButton flips its own state before Click fires. With cloud on and local off,
			// tapping cloud turns both off and cloud is checked again. With local on, tapping
			// cloud turns both on, so local is cleared and LocalListActivity closes.
			if ((!cloudBtn.Checked && !localBtn.Checked) || (cloudBtn.Checked && localBtn.Checked)) {
				cloudBtn.Checked = true;
				localBtn.Checked = false; 
				//If currently in Local List Activity, need to switch
				if (Activity.GetType () == typeof(LocalListActivity)) {
					Activity.Finish ();
					Activity.OverridePendingTransition (Resource.Animation.slide_from_left, Resource.Animation.left_to_right_back);
				}
			}
			return;
		}
		//Opposite of the Cloud Listener
		private void LocalButton_SegmentControl(CompoundButton cloudBtn, CompoundButton localBtn)
		{
			if ((!cloudBtn.Checked && !localBtn.Checked) || 
				(cloudBtn.Checked && localBtn.Checked) || 
				(cloudBtn.Visibility == ViewStates.Gone && localBtn.Visibility == ViewStates.Gone)) {
				cloudBtn.Checked = false;
				localBtn.Checked = true;
				if (Activity.GetType () != typeof(LocalListActivity))
				{
					var intent = new Intent(Activity, typeof(LocalListActivity));
					// Records the calling activity's Java class name under past_activity_key for
					// LocalListActivity.
					intent.PutExtra (Resources.GetString (Resource.String.past_activity_key), ((Class)Activity.Class).ToString ());
					StartActivity (intent);
					Activity.OverridePendingTransition(Resource.Animation.right_to_left,Resource.Animation.slide_to_left);
				}
			}
		}


	}
}
