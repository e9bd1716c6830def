/*
 * Hosts the reset-token flow as a ViewPager with a single verification page whose view model comes
 * from the screen's view model. The adapter is built only once the view model's InitializeTask has
 * completed. That happens either at once in OnViewModelSet or later from a property-change
 * callback posted to the UI thread, and OnDestroy unsubscribes that callback. Back presses open a
 * message box while no other message is shown. A saved-state flag tells a re-created instance to
 * re-subscribe the view model to step messages.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using MvvmCross.Platforms.Android;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.TokenExpired;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments.Security.Authentication.Account;

namespace MeltaVo.Droid.Source.Views.TokenExpired
{
	[Activity(Label = "Reset token", ScreenOrientation = ScreenOrientation.Portrait,
			  WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
	public class TokenExpiredView : BaseView<TokenExpiredViewModel>
	{
		/// <summary>
		/// Bundle key for the flag that OnSaveInstanceState always writes as true and OnCreate
		/// reads to decide whether to re-subscribe.
		/// </summary>
		const string IsRestoring = "ShouldRestoreWizardUpdateSubscription";

		private ViewPager mViewPager;
		private MvxFragmentViewPagerAdapter mAdapter;

		public TokenExpiredView() : base(Resource.Layout.view_token_expired)
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			// Clears the content view of the current top activity before this activity's own setup
			// runs.
			RemoveAllBackgroundViews();
			base.OnCreate(bundle);

			mViewPager = FindViewById<ViewPager>(Resource.Id.pager);
			// SetupAdapter can run during base.OnCreate, before mViewPager is found, so the
			// adapter built then is attached here; if initialisation is still pending, mAdapter is
			// null here and SetupAdapter attaches it later.
			mViewPager.Adapter = mAdapter;

			if (bundle != null && RestoredData != null && ViewModel != null)
			{
				var isRestoring = RestoredData.GetBoolean(IsRestoring);
				if (isRestoring)
				{
					ViewModel.EnsureSubribedToStepMessages();
				}
			}
		}

		/// <summary>
		/// If initialisation has already finished, the adapter is built now; otherwise the view
		/// waits for IsCompleted to change.
		/// </summary>
		protected override void OnViewModelSet()
		{
			if (ViewModel.InitializeTask.IsCompleted)
			{
				SetupAdapter();
			}
			else
			{
				ViewModel.InitializeTask.PropertyChanged += ViewModelInitializeTaskPropertyChanged;
			}

			base.OnViewModelSet();
		}

		/// <summary>
		/// The change notice may come off the UI thread, so adapter setup is posted with
		/// RunOnUiThread.
		/// </summary>
		private void ViewModelInitializeTaskPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(ViewModel.InitializeTask.IsCompleted))
			{
				RunOnUiThread(SetupAdapter);
			}
		}

		/// <summary>
		/// Builds a single-page list holding a VerificationFragment bound to ViewModelAt(0).
		/// </summary>
		private void SetupAdapter()
		{
			var pages = new List<MvxPagedFragmentInfo>
			{
				new MvxPagedFragmentInfo(typeof(VerificationFragment), ViewModel.ViewModelAt(0))
			};

			mAdapter = new MvxFragmentViewPagerAdapter(this, SupportFragmentManager, pages);

			if (mViewPager != null)
			{
				mViewPager.Adapter = mAdapter;
			}
		}

		/// <summary>
		/// Detaches the handler so a still-running InitializeTask does not call back into a
		/// destroyed activity.
		/// </summary>
		protected override void OnDestroy()
		{
			if (ViewModel != null)
			{
				ViewModel.InitializeTask.PropertyChanged -= ViewModelInitializeTaskPropertyChanged;
			}
			base.OnDestroy();
		}

		public override bool HandleBackPress()
		{
			// When neither kind of message is showing, back opens an action box whose title,
			// message and button text come from the text service, and returns true to consume the
			// press; otherwise the base handling decides.
			if (!this.MessageShown && !this.ActionMessageShown)
			{
				var textService = DependencyUtils.Resolve<ITextService>();
				var title = textService.Get("tokenexpired.view.backpress.title", Core.Code.Common.Services.Text.TextType.Body);
				var message = textService.Get("tokenexpired.view.backpress.message", Core.Code.Common.Services.Text.TextType.Body);
				var positive = textService.Get("tokenexpired.view.backpress.action", Core.Code.Common.Services.Text.TextType.Body);

				var appInteraction = DependencyUtils.Resolve<IAppInteraction>();
				var option = new MessageOption(positive, null);
				appInteraction.ShowActionBox(title, message, option);
				return true;
			}

			return base.HandleBackPress();
		}

		/// <summary>
		/// Returns the adapter's page at the pager's current index, or null when the pager or
		/// adapter is missing.
		/// </summary>
		public override AndroidX.Fragment.App.Fragment GetCurrentlyShownFragment()
		{
			if (mViewPager != null)
			{
				return mAdapter?.GetItem(mViewPager.CurrentItem);
			}
			return null;
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			// Always true, so any re-creation from saved state re-subscribes the view model in
			// OnCreate.
			outState.PutBoolean(IsRestoring, true);
			base.OnSaveInstanceState(outState);
		}

		private void RemoveAllBackgroundViews()
		{
			// Yields null when no top activity or content view is found, and then nothing is
			// removed.
			var view = this.GetCurrentTopActivity()?.FindViewById(Android.Resource.Id.Content) as ViewGroup;
			if (view != null)
			{
				view.RemoveAllViews();
			}
		}

		private Activity GetCurrentTopActivity()
		{
			var currentActivity = DependencyUtils.Resolve<IMvxAndroidCurrentTopActivity>();
			if (currentActivity != null)
			{
				return currentActivity.Activity;
			}
			return null;
		}
	}
}
