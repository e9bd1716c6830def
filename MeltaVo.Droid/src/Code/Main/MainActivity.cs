/*
 * Hosts the main screen: a header, a bottom tab bar with three toggle buttons, and a flyout menu
 * overlay, all driven by a MainViewModel through MvvmCross bindings. OnCreate finds the header and
 * tab bar, builds the tab buttons and the flyout content, sets the button images and header focus,
 * and binds everything last, since the bindings reference those views. Back presses are resolved
 * in a fixed order: close the flyout, let the top sub view handle the key, send the task to the
 * background on the home screen, or pop the back stack and report the uncovered screens to the
 * screen tracker again. Touches go to the flyout first so it can intercept them, and public
 * methods let other views add or remove the header's scroll effect and read the tab bar height in
 * dp.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.Maui.ApplicationModel;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Views;
using MileFen.Core.Common.Models;
using MileFen.Core.Utils;
using MileFen.Droid.Source.Atoms.Buttons;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Common.Utils;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.FlyoutMenus;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.TabBars;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextImageToggleButtons;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.TabBar;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common;
using MeltaVo.Droid.Code.Home;
using MeltaVo.Droid.Source.Fragments;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using View = Android.Views.View;
using MileFen.Core.Colors;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Droid.Source.Molecules.Badges;
using MileFen.Core.Definitions.Molecules.Headers;
using static MileFen.Core.Resources.OpcoColors;

namespace MeltaVo.Droid.Code.Main
{
    /// <summary>
    /// Lets an intent with this action in the default category start the activity; Exported allows
    /// intents from outside the app to reach it.
    /// </summary>
    [IntentFilter(new[] { "ACTION_XE_APP_ACTION" }, Categories = new[] { Intent.CategoryDefault })]
    [Activity(Label = "MainActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Exported = true)]
    public class MainActivity : BaseActivity<MainViewModel>
    {
        // Header and tab bar are looked up in OnCreate and stay null until then.
        private Header? _header;
        private TabBar? _tabBar;
        // Created in ConstructTabBar and handed to the tab bar in this order, so menu, home and
        // inbox sit at indices 0, 1 and 2.
        private TextImageToggleButton? _flyoutMenuButton;
        private TextImageToggleButton? _homeButton;
        private TextImageToggleButton? _inboxButton;
        private FlyoutMenu? _flyoutMenu;
        // Backing fields for the lazily resolved properties below.
        private ICustomNavigationService? _navigationService;
        private IScreenTracker? _screenTracker;
        private FlyoutMenuHeaderModel? _flyoutMenuHeaderModel;

        private Color _headerBackgroundColor;
        // Resolved on first access and cached through ??=; a null result is stored as null and
        // resolution is retried on the next access.
        internal ICustomNavigationService NavigationService => _navigationService ??= DependencyUtils.Resolve<ICustomNavigationService>();
        internal IScreenTracker? ScreenTracker => _screenTracker ??= DependencyUtils.Resolve<IScreenTracker>();

        // Bound from the view model; each set rebuilds the flyout content, which reads the view
        // model's own FlyoutMenuHeaderModel rather than this field.
        public FlyoutMenuHeaderModel? FlyoutMenuHeaderModel
        {
            get => _flyoutMenuHeaderModel;
            set
            {
                _flyoutMenuHeaderModel = value;
                ConstructFlyoutMenuContentContainer();
            }
        }

        // The setter dereferences _header, so it may only run after OnCreate has found the header;
        // the binding set up in SetDataBinding satisfies this.
        public Color HeaderBackgroundColor
        {
            get => _headerBackgroundColor;
            set
            {
                _headerBackgroundColor = value;
                _header!.BackgroundColor = _headerBackgroundColor;
            }
        }

        protected override void OnCreate(Bundle? bundle)
        {
            base.OnCreate(bundle);
            // The layout must be inflated before FindViewById can return the header and tab bar.
            SetContentView(Resource.Layout.BaseMainActivity);
            _header = FindViewById<Header>(Resource.Id.header);
            _tabBar = FindViewById<TabBar>(Resource.Id.tab_bar);
            // The flyout must exist before ConstructFlyoutMenuContentContainer, and the tab
            // buttons before SetImages; binding comes last because it touches every one of these
            // views.
            _flyoutMenu = new FlyoutMenu(this);
            ConstructTabBar();
            ConstructFlyoutMenuContentContainer();
            SetImages();
            SetStyling();
            SetBehaviour();
            SetDataBinding();
        }

        // The flag is set before base.OnResume, and only when the view model is already attached.
        protected override void OnResume()
        {
            if (ViewModel != null)
            {
                ViewModel.IsMainViewModelVisible = true;
            }


            base.OnResume();
            // Lets the MAUI ApplicationModel platform track this activity as the current one.
            Platform.OnResume(this);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            // Forwards the new intent to the MAUI platform so it can process it.
            Platform.OnNewIntent(intent);
        }

        // Checks run in order and stop at the first that applies, so an open flyout is always
        // closed before any fragment sees the key.
        public override void OnBackPressed()
        {
            if (ViewModel.IsFlyoutMenuVisible)
            {
                ViewModel.IsFlyoutMenuVisible = false;
            }
            // The sub view on top takes the back key next when it handles it itself (the timesheets' open week
            // picker, the inbox's selection), as the earlier main screen asked its current fragment first.
            else if (TopSubView() is IBackPressHandlingFragment handling && handling.HandleBackPress())
            {
            }
            else if (SupportFragmentManager.BackStackEntryCount <= 1 && ScreenTracker?.CurrentSubViewModelAnalyticsComponentName() == HomeSubViewModel.AnalyticsComponentName)
            {
                // With at most one back stack entry while home is tracked as the current sub view,
                // the task goes to the background instead of finishing, so the app resumes on
                // home.
                MoveTaskToBack(true);
            }
            else
            {
                // Pops the top back stack entry, or finishes the activity if there is none.
                base.OnBackPressed();
                try
                {
                    // A null Fragments list compares unequal to 0, so only a truly empty list
                    // restarts on home.
                    if (SupportFragmentManager.Fragments?.Count == 0)
                    {
                        // With no fragments left, the task is finished and home is opened anew.
                        FinishAffinity();
                        NavigationService?.Navigate<HomeSubViewModel>();
                    }
                    else
                    {
                        // The main screen and the sub view now on top (the top back stack entry's
                        // fragment, or the tab a tab bar shows) are named as shown again: the main
                        // screen was never removed, so it does not appear anew.
                        // For the same reason the main view model shows its title (and tab) and right buttons again.
                        ScreenTracker?.ScreenAppeared(ViewModel);
                        // Re-reads the top entry after the pop, so this is the sub view that was
                        // uncovered.
                        var top = TopSubView();
                        var topViewModel = (top as IMvxView)?.ViewModel;
                        // A tab bar view is only a frame; the screen actually shown is its child
                        // fragment whose menu is visible.
                        if (topViewModel is BaseTabBarViewModel)
                        {
                            // This can be null if no child has a visible menu, in which case no
                            // sub view is reported.
                            top = top!.ChildFragmentManager.Fragments?.FirstOrDefault(f => f.IsMenuVisible);
                        }
                        var subView = (top as IMvxView)?.ViewModel as BaseViewModel;
                        if (subView != null)
                        {
                            ScreenTracker?.ScreenAppeared(subView);
                        }
                        // Passes both the uncovered sub view (possibly null) and the top view
                        // model, which differ when the top is a tab bar.
                        ViewModel.SubViewChangedThroughBackButtonClickCommand?.ExecuteAsync(new object?[] { subView, topViewModel });

                        // Only when the home fragment is the sole fragment left are the home
                        // header colours, tint and divider setting restored.
                        if (SupportFragmentManager.Fragments?.Count == 1 && SupportFragmentManager.Fragments[0].GetType() == typeof(HomeFragment))
                        {
                            ViewModel.HeaderBackgroundColor = new OpcoOverrideColor(SolneriaColors.BrandTertiary, Color.Transparent, PrinoraColors.Grey10);
                            ViewModel.HeaderTextAndButtonTintColor = new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.UIWhite);
                            ViewModel.IsDividerHidden = new OpcoOverrideBool(false, true, false);

                            // The status bar is tinted only when an end colour exists and the
                            // gradient's primary colour is set, the same condition
                            // AddScrollEffectToHeaderContent uses.
                            if (ViewModel.EndBackgroundColor != Color.Empty)
                            {
                                if (ViewModel.GradientBackgroundColor?.PrimaryColor != null && ViewModel.GradientBackgroundColor.PrimaryColor != Color.Empty)
                                {
                                    this.Window.SetStatusBarColor(ViewModel.GradientBackgroundColor.PrimaryColor.ToNativeColor());
                                }
                            }
                        }
                    }
                }
                catch (ObjectDisposedException e)
                {
                    // If a disposed object is hit while restoring the screen, the task is finished
                    // and rebuilt from home.
                    LogTrace.TaggedTrace(nameof(MainActivity), "ObjectDisposedException thrown in OnBackPressed", e);
                    FinishAffinity();
                    NavigationService?.Navigate<HomeSubViewModel>();
                }
            }
        }

        // The sub view the main screen shows: the top back stack entry's fragment.
        private AndroidX.Fragment.App.Fragment? TopSubView() => SupportFragmentManager.BackStackEntryCount > 0
            ? SupportFragmentManager.FindFragmentByTag(SupportFragmentManager.GetBackStackEntryAt(SupportFragmentManager.BackStackEntryCount - 1).Name)
            : null;

        // Always reports false; this screen's back handling lives in OnBackPressed.
        public override bool IsBackPressHandled()
        {
            return false;
        }

        public override bool DispatchTouchEvent(Android.Views.MotionEvent? ev)
        {
            if (_flyoutMenu == null)
            {
                return base.DispatchTouchEvent(ev);
            }

            // A true result means the flyout consumed the event, so it is not passed on to the
            // child views.
            bool isFlyoutMenuHidden = _flyoutMenu.ShouldInterceptMotionEventToShowFlyoutMenu(ev);

            if (isFlyoutMenuHidden)
            {
                return true;
            }

            return base.DispatchTouchEvent(ev);
        }

        // Each button shows the same image whether checked or not; the image background is written
        // back through the setter so the button receives the change.
        private void SetImages()
        {
            var flyoutMenuButtonImageBackground = _flyoutMenuButton!.ButtonImageBackground;
            flyoutMenuButtonImageBackground.ImageResourceUnchecked = ViewModel.TabBarItemMenuResource;
            flyoutMenuButtonImageBackground.ImageResourceChecked = ViewModel.TabBarItemMenuResource;
            _flyoutMenuButton!.ButtonImageBackground = flyoutMenuButtonImageBackground;

            var actionButton = _homeButton!.ButtonImageBackground;
            actionButton.ImageResourceUnchecked = ViewModel.TabBarItemBarHomeResource;
            actionButton.ImageResourceChecked = ViewModel.TabBarItemBarHomeResource;
            _homeButton!.ButtonImageBackground = actionButton;

            var inboxButton = _inboxButton!.ButtonImageBackground;
            inboxButton.ImageResourceUnchecked = ViewModel.TabBarItemInboxResource;
            inboxButton.ImageResourceChecked = ViewModel.TabBarItemInboxResource;
            _inboxButton!.ButtonImageBackground = inboxButton;
        }

        private void SetStyling()
        {
        }

        private void SetBehaviour()
        {
            // Keeps the header's back button from taking focus, by key or in touch mode.
            _header!.NavigationLeftImageButton!.Focusable = false;
            _header!.NavigationLeftImageButton.FocusableInTouchMode = false;
        }

        private void SetDataBinding()
        {
            // The bindings below take effect only when Apply runs at the end.
            var set = this.CreateBindingSet<MainActivity, MainViewModel>();

            set.Bind(this).For(x => x.HeaderBackgroundColor).To(vm => vm.HeaderBackgroundColor);

            set.Bind(_header!.NavigationBar).For(x => x.TextAndButtonTintColor).To(vm => vm.HeaderTextAndButtonTintColor);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(_header!.NavigationBar!.LeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header!.NavigationFirstRightImageButton).For(v => v.ClickCommand).To(vm => vm.FirstRightImageButtonClickCommand);
            set.Bind(_header!.NavigationSecondRightImageButton).For(v => v.ClickCommand).To(vm => vm.SecondRightImageButtonClickCommand);
            set.Bind(_header).For(v => v.FirstRightImageButtonResource).To(vm => vm.FirstRightImageButtonResource);
            set.Bind(_header).For(v => v.SecondRightImageButtonResource).To(vm => vm.SecondRightImageButtonResource);
            set.Bind(_header!.NavigationBar).For(x => x.HideDivider).To(vm => vm.IsDividerHidden);

            set.Bind(_flyoutMenuButton!).For(v => v.TextUnchecked).To(vm => vm.TabBarItemMenuTitle);
            set.Bind(_flyoutMenuButton!).For(v => v.TextChecked).To(vm => vm.TabBarItemMenuTitle);
            set.Bind(_homeButton!).For(v => v.TextUnchecked).To(vm => vm.TabBarItemHomeTitle);
            set.Bind(_homeButton!).For(v => v.TextChecked).To(vm => vm.TabBarItemHomeTitle);
            set.Bind(_inboxButton!).For(v => v.TextUnchecked).To(vm => vm.TabBarItemInboxTitle);
            set.Bind(_inboxButton!).For(v => v.TextChecked).To(vm => vm.TabBarItemInboxTitle);

            // The inbox badge's count and visibility, and the inbox button's hiding, all follow
            // the view model.
            set.Bind(_inboxButton!.CountBadge).For(v => v.Count).To(vm => vm.BadgeCount);
            set.Bind(_inboxButton!.CountBadge).For(v => v.IsVisible).To(vm => vm.IsBadgeCountVisible);
            set.Bind(_inboxButton!).For(v => v.IsHidden).To(vm => vm.IsInboxHidden);

            // The tab bar's selected index follows the view model, and button clicks go to its
            // command.
            set.Bind(_tabBar!).For(v => v.CurrentIndex).To(vm => vm.TabBarCurrentIndex);
            set.Bind(_tabBar!).For(v => v.ToggleButtonClickedCommand).To(vm => vm.TabBarButtonClickedCommand);

                // OnBackPressed closes the flyout by clearing this same view model flag.
                set.Bind(_flyoutMenu!).For(v => v.IsVisible).To(vm => vm.IsFlyoutMenuVisible);
            set.Bind(_flyoutMenu!).For(v => v.ResetScrollPositionAfterHideAnimationCompleted).To(vm => vm.ResetScrollPositionAfterHideAnimationCompleted);


            set.Bind(_flyoutMenu!).For(v => v.Items).To(vm => vm.FlyoutMenuItems);

            // Binding to this activity routes changes through the FlyoutMenuHeaderModel setter,
            // which rebuilds the flyout content.
            set.Bind(this).For(v => v.FlyoutMenuHeaderModel).To(vm => vm.FlyoutMenuHeaderModel);

            set.Apply();
        }

        private void ConstructTabBar()
        {
            // The buttons are created with the base context rather than the activity.
            _flyoutMenuButton = new TextImageToggleButton(BaseContext);
            _homeButton = new TextImageToggleButton(BaseContext);
            _inboxButton = new TextImageToggleButton(BaseContext);

            List<IToggleButton> toggleButtons = new()
            {
                _flyoutMenuButton,
                _homeButton,
                _inboxButton
            };
            // The second argument selects index 1, the home button, as the initially checked one.
            _tabBar!.SetToggleButtons(toggleButtons, 1);
        }

        // Called from OnCreate and from the FlyoutMenuHeaderModel setter; each call clears the
        // container before rebuilding, so repeated sets never duplicate views.
        private void ConstructFlyoutMenuContentContainer()
        {
            if (ViewModel == null)
            {
                LogTrace.TaggedTrace(GetType().Name, $"{nameof(ConstructFlyoutMenuContentContainer)} - ViewModel  is of incorrect type");
                return;
            }

            // With no header model, the existing flyout content is left untouched.
            if (ViewModel.FlyoutMenuHeaderModel == null)
            {
                return;
            }

            var flyoutContentContainer = _flyoutMenu?.ContentContainer as Container;
            flyoutContentContainer!.RemoveAllViews();

            // The title is always added; body, primary and secondary buttons follow in that order
            // only when their text or command is present.
            var title = new TitleSTextField(this) { Text = ViewModel!.FlyoutMenuHeaderModel!.Title};
            title.TextTintColor = ViewModel.FlyoutMenuHeaderModel.ContentColor;
            flyoutContentContainer.AddView(title);

            if (!string.IsNullOrEmpty(ViewModel.FlyoutMenuHeaderModel.Body))
            {
                var body = new BodyMTextField(this) { Text = ViewModel.FlyoutMenuHeaderModel.Body };
                body.TextTintColor = ViewModel.FlyoutMenuHeaderModel.SubTitleTextColor;
                flyoutContentContainer.AddView(body);
            }

            // The primary button appears only when its command is set; an empty text with a
            // command still shows it.
            if (ViewModel.FlyoutMenuHeaderModel.CreateAccountButtonCommand != null)
            {
                var primaryButton = new PrimaryLargeDefaultButton(this) { Text = ViewModel.FlyoutMenuHeaderModel.CreateAccountButtonText };
                primaryButton.ClickCommand = ViewModel.FlyoutMenuHeaderModel.CreateAccountButtonCommand;
                primaryButton.IsAlternative = ViewModel.FlyoutMenuHeaderModel.IsAlternative;
                flyoutContentContainer.AddView(primaryButton);
            }

            if (ViewModel.FlyoutMenuHeaderModel.LoginButtonCommand != null)
            {
                var secondaryButton = new SecondaryLargeDefaultButton(this) { Text = ViewModel.FlyoutMenuHeaderModel.LoginButtonText };
                secondaryButton.ClickCommand = ViewModel.FlyoutMenuHeaderModel.LoginButtonCommand;
                secondaryButton.IsAlternative = ViewModel.FlyoutMenuHeaderModel.IsAlternative;
                flyoutContentContainer.AddView(secondaryButton);
            }
        }

        // Does nothing unless the view model has an end colour or a scrollable divider, and the
        // header and view model exist.
        public void AddScrollEffectToHeaderContent(ListView listView)
        {
            if (listView == null || _header == null || ViewModel == null)
                return;

            if (ViewModel.EndBackgroundColor == Color.Empty && !ViewModel.HasScrollabelDivider)
            {
                return;
            }

            // A set, non-empty gradient primary colour becomes both the header's starting status
            // bar colour and the current status bar colour.
            if (ViewModel.GradientBackgroundColor?.PrimaryColor != null && ViewModel.GradientBackgroundColor.PrimaryColor != Color.Empty)
            {
                _header.InitialStatusBarTransitionColor = ViewModel.GradientBackgroundColor.PrimaryColor;
                this.Window.SetStatusBarColor(ViewModel.GradientBackgroundColor.PrimaryColor.ToNativeColor());
            }


            // The end colour is set before the effect is attached, so the header has it when it
            // starts tracking the list.
            _header.EndBackgroundColor = ViewModel.EndBackgroundColor;
            _header.AddScrollEffectToHeaderContent(listView);
        }

        // Uses the same guard as AddScrollEffectToHeaderContent, so it only undoes an effect that
        // could have been added.
        public void RemoveScrollEffectToHeader()
        {
            if (_header == null || ViewModel == null)
                return;

            if (ViewModel.EndBackgroundColor == Color.Empty && !ViewModel.HasScrollabelDivider)
            {
                return;
            }

            // Clears the starting status bar colour set when the effect was added.
            _header.InitialStatusBarTransitionColor = null;
            _header.RemoveScrollEffectToHeaderContent();
        }

        // The tab bar's pixel height converted to dp; it is 0 before the tab bar has been laid
        // out.
        public float TabbarHeightInDp => DimensionUtils.DpFromPx(this, _tabBar!.Height);
    }
}
