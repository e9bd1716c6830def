/*
 * Runs the main screen and tracks the tag of the fragment shown in its content area. Fragment
 * changes reach it through OnBeforeFragmentChanging from the presenter and through
 * OnBackStackChanged, and both feed UpdateState. UpdateState refreshes the menu bar highlight,
 * header elevation, the view model's current sub-view-model type, header scroll hooks and
 * blocking-loader routing. Permission results, back presses and GetCurrentlyShownFragment use the
 * stored tag to find the active fragment, and the tag is saved with the header elevation flag
 * across recreation. Badge changes from the view model update the menu bar and badge service on
 * the UI thread, and the menu bar hides while the soft keyboard is up.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Molecules.Loaders;
using MeltaVo.Core.Code.Common.Services.BadgeCount;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Core.ViewModels.Main.Events;
using MeltaVo.Core.ViewModels.Navigation.Model;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Base.Views;
using MeltaVo.Droid.Code.Common.Interfaces;
using MeltaVo.Droid.Code.Inbox.InboxTabBar;
using MeltaVo.Droid.Source.Fragments;
using MeltaVo.Droid.Source.Fragments.Home;
using MeltaVo.Droid.Source.Fragments.Network;
using MeltaVo.Droid.Source.Navigation;
using MeltaVo.Droid.Source.Presenter;
using System;
using System.Linq;
using Android.Content.PM;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace MeltaVo.Droid.Source.Views.Main
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class MainView : MenuBaseView<MainViewModel>, IFragmentInstantiationObservingActivity
	{
		/// <summary>
		/// Bundle key for the tag of the active fragment, written in OnSaveInstanceState and read
		/// back in OnCreate.
		/// </summary>
		private const string KeyCurrentFragmentName = "CurrentFragmentName";
		/// <summary>
		/// Bundle key for the header elevation flag, so a flat header stays flat after recreation.
		/// </summary>
		private const string KeyHasHeaderElevation = "HeaderElevation";

		private LinearLayout mMainLayout;
		private MenuBarView mMenuBar;

		/// <summary>
		/// Stays empty until the first fragment change or a restore; while empty, permission
		/// results and back presses skip the fragment lookup.
		/// </summary>
		private string mCurrentFragmentName = string.Empty;
		/// <summary>
		/// Captured once on the first global layout; null means it has not been captured yet.
		/// </summary>
		private LinearLayout.LayoutParams mOriginalContentLayoutParams = null;
		/// <summary>
		/// -1 marks the drawer height as not yet measured, so only the first global layout records
		/// it.
		/// </summary>
		private int mOriginalDrawerContentHeight = -1;
        /// <summary>
        /// Mirrors the header state last applied by SetHeaderElevation, so it can be saved and
        /// reapplied.
        /// </summary>
        private bool _hasElevation = true;

        /// <summary>
        /// Passes this activity's layout resource id to the base view.
        /// </summary>
        public MainView() : base(2131493266)
		{
		}

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
		{
			// Android delivers permission results to the activity, so they are passed on to the
			// fragment found by the stored tag; if no fragment has that tag, nothing further
			// happens.
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

			if(!string.IsNullOrEmpty(mCurrentFragmentName))
			{
				var fragment = SupportFragmentManager.FindFragmentByTag(mCurrentFragmentName);

				fragment?.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			}
		}

        /// <summary>
        /// Created in OnCreate and reset on every fragment change by RegisterForBlockingLoader.
        /// </summary>
        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        protected override async void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

            // Unsubscribed in OnDestroy when the view model is still set.
            ViewModel.OnBadgeCountChanged += OnBadgeCountChanged;

            // Given a factory lambda rather than a loader instance.
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new MileFen.Droid.Source.Molecules.Loaders.BlockingLoader(this));

            // Without a bundle or restored data the default sub-view is navigated to; otherwise
            // the saved tag and elevation are reapplied.
            if (bundle == null || RestoredData == null)
			{
				//States not available, load default Fragment
				await ViewModel.NavigateToStartSubView();
			}
			else
			{
				//Recreating view
				mCurrentFragmentName = RestoredData.GetString(KeyCurrentFragmentName);
                _hasElevation = RestoredData.GetBoolean(KeyHasHeaderElevation);

                // The fragment manager restores the fragment itself, so only the menu highlight,
                // badge count and header scroll hook are rebuilt here; if no fragment has the
                // saved tag, the scroll hook is skipped.
                UpdateActiveMenuItem();
			    ViewModel.RefreshBadgeCountCommand.Execute();
				RegisterForHeaderScroll(SupportFragmentManager.FindFragmentByTag(mCurrentFragmentName));
			}

			// On a fresh start this lookup runs only after the awaited navigation above has
			// completed.
			mMainLayout = FindViewById<LinearLayout>(2131297393);

			if(mMainLayout != null)
			{
				// The first layout pass gives the navigation drawer's original layout params and
				// height, captured in ExtractOriginalLayoutSettingsForSoftkeyboardChanges.
				mMainLayout.ViewTreeObserver.GlobalLayout += OnGlobalLayoutPerformed;
				SetViewToDetectKeyboardChanges(mMainLayout);
			}

			mMenuBar = FindViewById<MenuBarView>(2131297948);

			// Restore state after orientation change
			if (!_hasElevation)
			{
			    SetHeaderElevation(false);
			}
		}

		protected override void OnResume()
		{
			// FLAG_SECURE is lifted while the screen is in the foreground and set again in
			// OnPause, so the window is secured whenever it is paused, including when it appears
			// in the recent-apps view.
			Window.ClearFlags(WindowManagerFlags.Secure);
			base.OnResume();

			// The menu bar is shown again only when the keyboard is hidden, matching
			// OnKeyboardShown hiding it.
			if (!IsKeyboardVisible && mMenuBar != null)
			{
				mMenuBar.Visibility = ViewStates.Visible;
			}
		}

		protected override void OnPause()
		{
			Window.AddFlags(WindowManagerFlags.Secure);
			base.OnPause();
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			// Both values are read back in OnCreate through RestoredData.
			outState.PutString(KeyCurrentFragmentName, mCurrentFragmentName);
		    outState.PutBoolean(KeyHasHeaderElevation, _hasElevation);
			base.OnSaveInstanceState(outState);
		}

		private void OnBadgeCountChanged(object sender, BadgeCountChangedEventArgs e)
		{
			// UI work is posted to the UI thread; if no IBadgeCountService is registered, only the
			// menu bar is updated.
			RunOnUiThread(() =>
			{
				MenuBar.UpdateBadgeCount(e.BadgeCount);
				DependencyUtils.Resolve<IBadgeCountService>()?.SetBadgeCount(e.BadgeCount);
			});
		}

		public void OnFragmentChanging(Fragment fragment, MvxFragmentPresentationAttribute attribute)
		{
		}

		public void OnFragmentChanged(Fragment fragment, MvxFragmentPresentationAttribute attribute)
		{
		}

		public void OnBeforeFragmentChanging(Fragment fragment, MvxFragmentPresentationAttribute attribute)
		{
			// Only fragments presented inside this activity's host view model type update the
			// state, so fragments for other hosts leave the current tag untouched.
			if (fragment != null && attribute != null && attribute.ActivityHostViewModelType == ViewModel.GetType())
			{
				UpdateState(fragment, attribute.ViewModelType);
			}
		}

		private void SetHeaderElevationForFragmentType(Type fragmentType)
		{
			// NetworkFragment gets a flat header, and every other fragment type gets an elevated
			// one.
			if (fragmentType == typeof(NetworkFragment))
			{
				SetHeaderElevation(false);
			}
			else
			{
				SetHeaderElevation(true);
			}
		}

		private void SetHeaderElevation(bool elevation)
		{
			// Both header flags are set together, and the value is kept in _hasElevation for
			// OnSaveInstanceState.
			HeaderView.CompatElevationEnabled = elevation;
			HeaderView.Elevated = elevation;

		    _hasElevation = elevation;
		}

		private void UpdateState(Fragment fragment, Type viewModelType)
		{
			// The tag must be stored first, because UpdateActiveMenuItem and later
			// RequestBlockingLoader calls compare against it.
			mCurrentFragmentName = DependencyUtils.Resolve<ICustomFragmentsPresenter>().GetFragmentTag(fragment.GetType());

			UpdateActiveMenuItem();
			SetHeaderElevationForFragmentType(fragment.GetType());

			ViewModel.CurrentSubViewModel = viewModelType;
			RegisterForHeaderScroll(fragment);
			RegisterForBlockingLoader(fragment);
		}

		private void RegisterForHeaderScroll(Fragment fragment)
		{
			if (fragment is IScrollableFragment scrollableFragment)
			{
				// The scroll listener is reset before subscribing; each time the fragment reports
				// its scroll view as rendered, the header is pointed at that scroll view.
				scrollableFragment.ResetScrollListener();

				scrollableFragment.ScrollViewRendered += (sender, e) =>
				{
					HeaderView.ScrollerView = scrollableFragment.ScrollView;

				};
			}
		}

		private void RegisterForBlockingLoader(Fragment fragment)
		{
		    // The presenter is reset on every fragment change before the new fragment is wired, so
		    // loader requests tied to the previous fragment are cleared.
		    _blockingLoaderPresenter.Reset();

			if (fragment is IFullBlockingLoaderRequester fragmentWhichRequestsBlockingLoader)
			{
				fragmentWhichRequestsBlockingLoader.RequestBlockingLoaderAction = RequestBlockingLoader;
			}
		}

		private void RequestBlockingLoader(Fragment fragment, bool show, string token)
		{
			var tagOfSender = DependencyUtils.Resolve<ICustomFragmentsPresenter>().GetFragmentTag(fragment.GetType());

			// Requests from a fragment other than the current one are dropped. For example, if
			// fragment A asks for the loader after the user has moved to B, A's tag differs from
			// mCurrentFragmentName and the call returns.
			if (tagOfSender != mCurrentFragmentName) return;

			_blockingLoaderPresenter.Request(show, token);
		}

		public override void OnKeyboardShown()
		{
			base.OnKeyboardShown();
			mMenuBar.Visibility = ViewStates.Gone;
		}

		public override void OnKeyboardHidden()
		{
			base.OnKeyboardHidden();
			mMenuBar.Visibility = ViewStates.Visible;
		}

		private void OnGlobalLayoutPerformed(object sender, EventArgs e)
		{
			ExtractOriginalLayoutSettingsForSoftkeyboardChanges();
		}

		private void ExtractOriginalLayoutSettingsForSoftkeyboardChanges()
		{
			if (mOriginalContentLayoutParams == null)
			{
				// Captured only once, so later layout passes, such as those after keyboard-driven
				// resizes, do not overwrite the original values.
				mOriginalContentLayoutParams = NavigationDrawer.LayoutParameters as LinearLayout.LayoutParams;
			}

			if (mOriginalDrawerContentHeight == -1)
			{
				mOriginalDrawerContentHeight = NavigationDrawer.MeasuredHeight;
			}
		}

		private void ApplyTotalTopPadding(int topSpacing)
		{
			// Replaces only the top padding and keeps the other three sides as they are.
			mMainLayout.SetPadding(mMainLayout.PaddingLeft, topSpacing, mMainLayout.PaddingRight, mMainLayout.PaddingBottom);
		}

		public override bool HandleBackPress()
		{
			// The current fragment gets the first chance to consume the back press; otherwise the
			// presenter's last navigation history is cleared and the base handling runs.
			if (!string.IsNullOrEmpty(mCurrentFragmentName))
			{
				Fragment currentFragment = SupportFragmentManager.FindFragmentByTag(mCurrentFragmentName);

				if (HandleFragmentBackPress(currentFragment))
				{
					return true;
				}
			}

			DependencyUtils.Resolve<ICustomFragmentsPresenter>()?.ClearLastNavigationHistory();
			return base.HandleBackPress();
		}

		private bool HandleFragmentBackPress(Fragment fragment)
		{
			IBackPressHandlingFragment backPressHandledFragment = fragment as IBackPressHandlingFragment;

			if (backPressHandledFragment == null)
			{
				return false;
			}

			return backPressHandledFragment.HandleBackPress();
		}

		protected override void OnBackStackChanged(string newFragmentName)
		{
			base.OnBackStackChanged(newFragmentName);

			// Only an MvxFragment with a view model updates the state, and the view model's
			// runtime type becomes the current sub-view-model type.
			if (SupportFragmentManager.FindFragmentByTag(newFragmentName) is MvxFragment fragment)
			{
				if (fragment.ViewModel != null)
				{
					UpdateState(fragment, fragment.ViewModel.GetType());
				}
			}
		}

		private void UpdateActiveMenuItem()
		{
			// The tag is compared with the presenter's tags for HomeFragment and
			// InboxTabBarFragment; any other fragment leaves every menu item inactive.
			if (mCurrentFragmentName.Equals(DependencyUtils.Resolve<ICustomFragmentsPresenter>()
				.GetFragmentTag(typeof(HomeFragment))))
			{
				MenuBar?.SetActiveItem(MenuBarItemType.Home);
			}
			else if (mCurrentFragmentName.Equals(DependencyUtils.Resolve<ICustomFragmentsPresenter>()
				.GetFragmentTag(typeof(InboxTabBarFragment))))
			{
				MenuBar?.SetActiveItem(MenuBarItemType.Inbox);
			}
			else
			{
				MenuBar?.SetAllItemsInactive();
			}
		}

		protected override void HandlePushNotificationReceived(string titleFromNotification, string message, string actionId, string actionRef)
		{
			base.HandlePushNotificationReceived(titleFromNotification, message, actionId, actionRef);

            if (ViewModel != null)
            {
                try
                {
                    // The last entry in the fragment manager's list is treated as the visible
                    // fragment, and exact type checks mean subclasses of the two fragments are not
                    // matched.
                    var fragmentList = SupportFragmentManager.Fragments?.ToList();
                    if (fragmentList != null && fragmentList.Count > 0)
                    {
                        Fragment fragment = fragmentList[fragmentList.Count - 1];
                        if (fragment != null)
                        {
                            var newFragmentType = fragment.GetType();

                            if (newFragmentType == typeof(HomeFragment))
                            {
                                (fragment as HomeFragment)?.ViewModel?.ReloadCommand.Execute();
                            }
                            else if (newFragmentType == typeof(InboxTabBarFragment))
                            {
                                (fragment as InboxTabBarFragment)?.ViewModel?.RefreshBadgeCountCommand.Execute();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure while finding or refreshing the fragment is logged, and the badge
                    // refresh below still runs.
                    LogTrace.TaggedTrace("MainView", "Trying to get current framgent of the mainview.", e);
                }

                // The badge count is refreshed on every notification, whichever fragment is on
                // top.
                ViewModel.RefreshBadgeCountCommand.Execute();
            }
        }

		public override Fragment GetCurrentlyShownFragment()
		{
			if (SupportFragmentManager != null)
			{
				var fragment = SupportFragmentManager.FindFragmentByTag(mCurrentFragmentName);

				// A fragment that implements IBaseFragment can report a nested fragment; when that
				// is null, the outer fragment is returned.
				return fragment is IBaseFragment baseFragment
					? baseFragment.GetCurrentlyShownFragment() ?? fragment
					: fragment;
			}

			// Without a fragment manager, no fragment can be looked up.
			return null;
		}

		protected override void OnDestroy()
		{
			// Detaches the layout and badge handlers attached in OnCreate before base teardown.
			if (mMainLayout != null)
			{
				mMainLayout.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutPerformed;
			}

			if (ViewModel != null)
			{
				ViewModel.OnBadgeCountChanged -= OnBadgeCountChanged;
			}

			base.OnDestroy();
		}
	}
}
