/*
 * Shows and hides a full-screen loading overlay on one activity in response to broadcast intents.
 * The activity constructor builds the overlay, a translucent white layer with a centered loader
 * widget, and attaches it invisibly to the activity's decor view. OnReceive then reads a boolean
 * extra and an optional message, and fades the overlay in or out. It also tells the activity, when
 * it implements IOverlayLoaderBackPressHandlingView, whether the overlay is showing.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using MeltaVo.Droid.Source.Views;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Plugins.Loading
{

	[BroadcastReceiver(Enabled = true)]
	public class LoadingStateBroadcastReceiver : BroadcastReceiver
	{
		/// <summary>
		/// Action string for this broadcast; OnReceive never checks the intent's action, so only
		/// the extras below decide what happens.
		/// </summary>
		public static readonly string BroadCastIdentifier = "MeltaVo.Droid.Source.Plugins.Loading.LoadingState.Broadcast";

		/// <summary>
		/// Only the presence of this extra triggers a change; intents without it are ignored. Its
		/// boolean value picks show (true) or hide (false).
		/// </summary>
		public static readonly string ShowOrHideParameterKey = "BroadcastedLoadingState";
		public static readonly string LoadingMessageBroadCastKey = "__BroadcastedLoaderMessage";

		/// <summary>
		/// Alpha of the white layer when no message is shown; with a message it becomes 0.95, so
		/// text reads against a nearly opaque backdrop.
		/// </summary>
		const float OverlayVisibleAlpha = 0.75f;
		const float OverlayMessageVisibleAlpha = 0.95f;

		readonly Activity mActivity;


		FrameLayout mLoadingOverlayWrapper;
		LinearLayout mLoadingOverlayView;
		SpecialLoaderWidgetView mLoaderView;
		/// <summary>
		/// Keeps the overlay from being added to the decor view twice.
		/// </summary>
		bool mOverlayAddedToDecor = false;


		public LoadingStateBroadcastReceiver(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership owner)
			: base(javaReference, owner)
		{
		}
		public LoadingStateBroadcastReceiver()
		{
		}
		/// <summary>
		/// Only this constructor builds and attaches the overlay; the other two leave the activity
		/// and all view fields unset.
		/// </summary>
		public LoadingStateBroadcastReceiver(Activity activity)
		{
			mActivity = activity;
			InitiateLoadingOverlayView(mActivity);
			AddOverlayToDecorIfNeeded((ViewGroup)activity.Window.DecorView, mLoadingOverlayWrapper);
		}

		private void InitiateLoadingOverlayView(Activity activity)
		{
			mLoadingOverlayWrapper = new FrameLayout(activity);
			mLoadingOverlayWrapper.LayoutParameters = new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
			// Not clickable while hidden, so touches reach the activity content underneath;
			// ShowLoadingOverlay turns this on to block them.
			mLoadingOverlayWrapper.Clickable = false;

			mLoadingOverlayView = new LinearLayout(activity);
			ViewGroup.LayoutParams overlayViewParams = new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
			mLoadingOverlayView.LayoutParameters = overlayViewParams;
			mLoadingOverlayView.SetBackgroundColor(Color.White);
			mLoadingOverlayView.Alpha = OverlayVisibleAlpha;
			mLoadingOverlayWrapper.AddView(mLoadingOverlayView);

			var loaderLayout = new LinearLayout(activity);
			loaderLayout.LayoutParameters = new ViewGroup.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
			loaderLayout.SetGravity(GravityFlags.Center);

			mLoaderView = new SpecialLoaderWidgetView(activity);
			mLoaderView.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);

			loaderLayout.AddView(mLoaderView);
			mLoadingOverlayWrapper.AddView(loaderLayout);

			// Starts fully transparent but already attached, so showing needs only an alpha
			// animation.
			mLoadingOverlayWrapper.Alpha = 0;
		}

		private void AddOverlayToDecorIfNeeded(ViewGroup decorView, FrameLayout overlayWrapper)
		{
			if (!mOverlayAddedToDecor)
			{
				// Inserting at index 0 and then calling BringToFront moves the overlay to the last
				// child position, so it draws above all existing decor content.
				decorView.AddView(overlayWrapper, 0);
				overlayWrapper.BringToFront();
				mOverlayAddedToDecor = true;
			}
		}

		public override void OnReceive(Context context, Intent intent)
		{
			if (intent == null)
				return;

			if (intent.HasExtra(ShowOrHideParameterKey))
			{
				// A missing message extra yields null, which ShowLoadingOverlay treats as "no
				// message".
				bool show = intent.GetBooleanExtra(ShowOrHideParameterKey, false);
				var message = intent.GetStringExtra(LoadingMessageBroadCastKey);

				if (show)
				{
					ShowLoadingOverlay(message);
				}
				else
				{
					HideLoadingOverlay();
				}
			}
		}

		private void HideLoadingOverlay()
		{
			// Fades rather than detaches, so the same overlay can be shown again later.
			mLoadingOverlayWrapper.Animate().Alpha(0);
			mLoadingOverlayWrapper.Clickable = false;

			if (mActivity is IOverlayLoaderBackPressHandlingView wrapper)
			{
				wrapper.OverlayLoaderShown = false;
			}
		}

		private void ShowLoadingOverlay(string message)
		{
			if (mActivity is IOverlayLoaderBackPressHandlingView wrapper)
			{
				wrapper.OverlayLoaderShown = true;
			}


			// For example, a null or empty message gives 0.75 and hides the text, while "Saving"
			// gives 0.95 and shows "Saving" under the loader.
			mLoadingOverlayView.Alpha = string.IsNullOrEmpty(message) ? OverlayVisibleAlpha : OverlayMessageVisibleAlpha;
			mLoaderView.ShowMessage = !string.IsNullOrEmpty(message);
			mLoaderView.MessageText = message;

			mLoadingOverlayWrapper.Animate().Alpha(1);
			mLoadingOverlayWrapper.Clickable = true;
		}
	}
}
