/*
 * Shows the inbox as a view pager under a two-tab bar and drives a tutorial overlay that
 * highlights header and tab controls. Tab texts, badges, visibility and selection are bound to the
 * view model. When the view model's InitializeTask has completed, the fragment listens for one
 * global layout of the header's second right button. It then reads on-screen positions, turns them
 * into spotlight parameters and runs ShowTutorialCommand. The listener is removed on its first
 * callback and again in OnDestroyView, and the task subscription is removed when the task
 * completes or the view is destroyed.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Plugins.TutorialOverlay;
using MeltaVo.Droid.Source.Controls;
using Shared = MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using System.Collections.Generic;
using MeltaVo.Core.Utils;
using System;
using System.Threading.Tasks;
using MeltaVo.Droid.Code.Common.TabBar;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.TabBars;
using System.ComponentModel;

namespace MeltaVo.Droid.Code.Inbox.InboxTabBar
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Android.Runtime.Register("meltavo.droid.code.inbox.inboxtabbar.InboxTabBarFragment")]
    public class InboxTabBarFragment : BaseTabBarFragment<InboxTabBarViewModel>, ViewTreeObserver.IOnGlobalLayoutListener
    {

        #region Private properties

        /// <summary>
        /// Must be set before ConstructTopTabBar, which finds the tab bar inside it.
        /// </summary>
        private View _rootView;
        private MileFen.Droid.Source.Molecules.TabBars.TabBar _topTabBar;
        private Shared.TextToggleButton _generalTextToggleButton;
        private Shared.TextToggleButton _planningTextToggleButton;
        /// <summary>
        /// The view whose layout pass triggers the tutorial; it is null when the header isn't
        /// found, and then no listener is ever attached.
        /// </summary>
        private View _secondRightImageButton;
        /// <summary>
        /// Found in the host activity, and later used for the first spotlight position.
        /// </summary>
        private Header _header;


        #endregion

        #region Override methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.MolHeaderFrame, null);

            ViewPager = _rootView.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.InboxTabbarViewPager);
            if (ViewPager != null)
            {
                // Keeps up to two pages on each side of the current one alive.
                ViewPager.OffscreenPageLimit = 2;
            }

            // Looked up in the activity's view tree by a literal id, not in this fragment's
            // layout.
            _header = Activity.FindViewById<Header>(2131362829);
            _secondRightImageButton = _header?.NavigationSecondRightImageButton;

            ConstructTopTabBar();

            // Removing the listener before adding it keeps this fragment registered at most once.
            if (ViewModel.InitializeTask.IsCompleted)
            {
                _secondRightImageButton?.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
                _secondRightImageButton?.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
            }
            else
            {
                // The handler attaches the layout listener later, once the task reports that it
                // has completed.
                ViewModel.InitializeTask.PropertyChanged += InitializeTaskPropertyChanged;
            }
            return _rootView;
        }

        public override void OnDestroyView()
        {
            // Unsubscribing here keeps a task that finishes late from touching the destroyed view.
            if (ViewModel?.InitializeTask != null)
            {
                ViewModel.InitializeTask.PropertyChanged -= InitializeTaskPropertyChanged;
            }
            _secondRightImageButton?.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
            base.OnDestroyView();
        }

        /// <summary>
        /// Layout passes can repeat, but ShowTutorialIfNeeded removes the listener first, so each
        /// registration acts once.
        /// </summary>
        public void OnGlobalLayout()
        {
            ShowTutorialIfNeeded();
        }

        #endregion

        #region Private methods

        private void ConstructTopTabBar()
        {
            var toggleButtons = new List<IToggleButton>();

            // The list order is the order in which the tabs are handed to the tab bar: general
            // first, planning second.
            _generalTextToggleButton = new Shared.TextToggleButton(Context);
            toggleButtons.Add(_generalTextToggleButton);

            _planningTextToggleButton = new Shared.TextToggleButton(Context);
            toggleButtons.Add(_planningTextToggleButton);

            _topTabBar = _rootView.FindViewById<MileFen.Droid.Source.Molecules.TabBars.TabBar>(Resource.Id.topTabBar);
            _topTabBar.SetToggleButtons(toggleButtons, 0);

            var bindingSet = this.CreateBindingSet<InboxTabBarFragment, InboxTabBarViewModel>();

            // The same text is bound for the checked and unchecked states, so the label doesn't
            // change when the tab is selected.
            bindingSet.Bind(_generalTextToggleButton).For(v => v.TextChecked).To(vm => vm.InboxGeneralTabButtonText);
            bindingSet.Bind(_generalTextToggleButton).For(v => v.TextUnchecked).To(vm => vm.InboxGeneralTabButtonText);
            bindingSet.Bind(_generalTextToggleButton.CountBadge).For(v => v.IsVisible).To(vm => vm.GeneralBadgeVisible);
            bindingSet.Bind(_generalTextToggleButton.CountBadge).For(v => v.Count).To(vm => vm.GeneralBadgeCount);

            bindingSet.Bind(_planningTextToggleButton).For(v => v.TextChecked).To(vm => vm.InboxScheduleTabButtonText);
            bindingSet.Bind(_planningTextToggleButton).For(v => v.TextUnchecked).To(vm => vm.InboxScheduleTabButtonText);
            bindingSet.Bind(_planningTextToggleButton.CountBadge).For(v => v.IsVisible).To(vm => vm.PlanningBadgeVisible);
            bindingSet.Bind(_planningTextToggleButton.CountBadge).For(v => v.Count).To(vm => vm.PlanningBadgeCount);

            // IsTabBarHidden passes through the BooleanToGone converter to set the tab bar's
            // visibility.
            bindingSet.Bind(_topTabBar).For(v => v.Visibility)
            .To(vm => vm.IsTabBarHidden)
            .WithConversion("BooleanToGone", null);

            bindingSet.Bind(_topTabBar).For(v => v.CurrentIndex).To(vm => vm.CurrentIndex);
            bindingSet.Apply();
        }

        private void InitializeTaskPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCompleted")
            {
                // Unsubscribes at once, so this runs a single time per subscription.
                ViewModel.InitializeTask.PropertyChanged -= InitializeTaskPropertyChanged;
                if (_secondRightImageButton == null)
                {
                    return;
                }
                _secondRightImageButton?.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
                // The listener is attached only while the fragment is visible to the user.
                if (IsMenuVisible)
                {
                    _secondRightImageButton?.ViewTreeObserver?.AddOnGlobalLayoutListener(this);
                }
            }
        }

        private void ShowTutorialIfNeeded()
        {
            try
            {
                // Removed first, so the overlay is tried once per registration even if a later
                // step throws.
                _secondRightImageButton?.ViewTreeObserver?.RemoveOnGlobalLayoutListener(this);
                if (!IsMenuVisible)
                {
                    // When the fragment isn't visible, any overlay is hidden and nothing else is
                    // computed.
                    ViewModel?.HideOverlay();
                    return;
                }


                //start of tutorial overlay
                var statusBarHeight = 0;
                // On API 28 and later, the top safe inset of a display cutout counts as the status
                // bar height when a cutout is present. This value is subtracted from every screen
                // Y below.
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.P)
                {
                    var displayCutout = Activity?.Window?.DecorView?.RootWindowInsets?.DisplayCutout;
                    if (displayCutout != null)
                    {
                        statusBarHeight = displayCutout.SafeInsetTop;
                    }
                    else
                    {
                        statusBarHeight = GetStatusBarHeight();
                    }
                }
                else
                {
                    statusBarHeight = GetStatusBarHeight();
                }

                // Stops quietly if the header is gone or the fragment has no context.
                if (_header == null || Context == null)
                {
                    return;
                }

                var secondRightButton = _header.NavigationSecondRightImageButton as View;
                var secondRightButtonHeight = (int)_header.NavigationSecondRightImageButton.Height;

                int[] secondRightButtonLocation = TutorialOverlayView.GetLocationOnScreen(secondRightButton);
                int iconHeight = secondRightButton.Height;
                // For example, with the button at screen (1000, 100), height 40 and a status bar
                // of 60: x = 1000 + 12 = 1012, y = 100 - 60 + 36 = 76, and the size is 40.
                TutorialOverlayParameters tutorialOverlayParameters = new TutorialOverlayParameters(secondRightButtonLocation[0] + (int)(iconHeight * 0.3), secondRightButtonLocation[1] - statusBarHeight + (int)(iconHeight * 0.9), secondRightButtonHeight);
                var parameters = new List<TutorialOverlayParameters>() { tutorialOverlayParameters };
                // Tab spotlights are added only when the tab bar is shown, both tabs exist and the
                // view model reports more than one item.
                if (ViewModel.IsTabBarHidden == false &&
                    _generalTextToggleButton != null &&
                    _planningTextToggleButton != null &&
                    ViewModel.ItemCount > 1)
                {
                    var generalTabWidth = _generalTextToggleButton.Width;
                    double xDimension = _generalTextToggleButton.Height * 0.85;
                    int[] generalTabLocation = TutorialOverlayView.GetLocationOnScreen(_generalTextToggleButton);

                    // For example, with the tab at (0, 200), width 540, height 100 and a status
                    // bar of 60: the size is 85, x = 0 + 270 - 42.5 = 227 and y = 200 - 60 +
                    // 148.75 = 288.
                    TutorialOverlayParameters generalTabParam = new TutorialOverlayParameters((int)(generalTabLocation[0] + (generalTabWidth / 2) - (xDimension / 2)), (int)(generalTabLocation[1] - statusBarHeight + (xDimension * 1.75)), (int)xDimension);

                    double planningHeight = _planningTextToggleButton.Height * 0.85;
                    int[] planningLocation = TutorialOverlayView.GetLocationOnScreen(_planningTextToggleButton);

                    // The planning spotlight is centred using the general tab's width, so both
                    // tabs are treated as equal in width.
                    TutorialOverlayParameters planningTabParam = new TutorialOverlayParameters((int)(planningLocation[0] + (generalTabWidth / 2) - (planningHeight / 2)), (int)(planningLocation[1] - statusBarHeight + (planningHeight * 1.75)), (int)planningHeight);

                    parameters.Add(generalTabParam);
                    parameters.Add(planningTabParam);
                }
                // Runs on a thread-pool thread without being awaited, so errors from the command
                // aren't caught by the catch below.
                _ = Task.Run(async () =>
                 {
                     await ViewModel.ShowTutorialCommand.ExecuteAsync(parameters);
                 });
            }
            catch (Exception ex)
            {
                // Failures are logged with the type name and then swallowed, so a layout callback
                // never throws.
                LogTrace.TaggedTrace(GetType().Name, "ShowTutorialIfNeeded ()", ex);
            }
        }

        /// <summary>
        /// Returns the top of the window's visible display frame, or 0 when the activity, window or
        /// decor view is missing.
        /// </summary>
        int GetStatusBarHeight()
        {
            if (Activity != null && Activity.Window != null && Activity.Window.DecorView != null)
            {
                Android.Graphics.Rect rectangle = new Android.Graphics.Rect();

                Activity.Window.DecorView.GetWindowVisibleDisplayFrame(rectangle);
                return rectangle.Top;
            }
            return 0;
        }

        #endregion
    }
}
