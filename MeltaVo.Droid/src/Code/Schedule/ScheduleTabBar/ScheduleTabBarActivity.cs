/*
 * Builds the schedule screen from a header, a view pager and a two-tab top bar, and binds header
 * buttons, the status indicator, a blocking loader and the tab state to the view model. Once the
 * view model's initialize task has completed, the top tab bar is watched until it is attached and
 * laid out. On a layout pass while the first tab is current, screen positions of the header's
 * first right button and of either both tabs or the title field are turned into tutorial circles.
 * These circles are handed to the view model's tutorial command. The fields set in OnCreate and
 * ConstructTopTabBar are read later by that measuring step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.TabBars;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Plugins.TutorialOverlay;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Controls;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabBar
{
    [Activity(
        Label = "ScheduleTabBarActivity",
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustResize
    )]
    public class ScheduleTabBarActivity : BaseTabBarActivity<ScheduleTabBarViewModel>
    {
        /// <summary>
        /// Created in ConstructTopTabBar and measured again in ShowTutorialIfNeeded to place the
        /// tab circles.
        /// </summary>
        private TextToggleButton _overviewTextToggleButton;
        private TextToggleButton _extraShiftsTextToggleButton;
        private Header _header;
        private TabBar _topTabBar;

        ///<inheritdoc/>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            
            // Must come before the FindViewById calls below, which would otherwise find nothing in
            // the activity.
            SetContentView(Resource.Layout.activity_schedule_tabs);

            // The ExtraShifts fragment's presentation attribute names this same id, so its tab is
            // shown in this pager.
            ViewPager = FindViewById<ViewPager>(Resource.Id.scheduleTabBarViewPager);
            _header = FindViewById<Header>(Resource.Id.scheduleHeader);
            _header.ShowStatusIndicatorBar = true;
            _topTabBar = FindViewById<TabBar>(Resource.Id.scheduleTopTabBar);
            
            // Only its Active state is used; it is bound to ShowBlockingLoader below.
            var loader = new BlockingLoader(this)
            {
            };
            
            
            var set = this.CreateBindingSet<ScheduleTabBarActivity, ScheduleTabBarViewModel>();

            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceBack);
            
            set.Bind(_header.NavigationFirstRightImageButton).For(v => v.ClickCommand)
                .To(vm => vm.ExportToCalendarCommand);
            set.Bind(_header).For(v => v.FirstRightImageButtonResource)
                .To(vm => vm.ImageResourceCalendar);

            // Inverted, so the divider is hidden while the tab bar shows (IsTabBarHidden false
            // gives HideDivider true) and shown when the tab bar is hidden.
            set.Bind(_header.NavigationBar).For(p => p.HideDivider)
                .To(vm => vm.IsTabBarHidden)
                .WithConversion(
                    InversedBooleanValueConverter.ConverterName,
                    null
                );
            
            set.Bind(_header.StatusIndicatorBar).For(v => v.StatusIndicatorBarText)
                .To(vm => vm.DataIsOutdatedText);
            
            set.Bind(_header.StatusIndicatorBar).For(v => v.ShouldAppear)
                .To(vm => vm.IsStatusIndicatorBarVisible);
            
            // This button is also the first tutorial target, so hiding it does not remove it from
            // the tutorial list.
            set.Bind(_header.NavigationBar.FirstRightImageButton).For(v => v.IsHidden)
                .To(vm => vm.IsExportFunctionalityHidden);
            
            set.Bind(loader).For(p => p.Active)
                .To(vm => vm.ShowBlockingLoader);
            
            set.Apply();

            // Runs after the header bindings are applied and uses its own binding set for the tab
            // buttons.
            ConstructTopTabBar();
            
            // A task that has already completed raises no further IsCompleted change, so measuring
            // starts at once instead of waiting for an event.
            if (ViewModel.InitializeTask.IsCompleted)
            {
                MeasureTopTabBar();
            }
            else
            {
                ViewModel.InitializeTask.PropertyChanged += InitializeTaskPropertyChanged;
            }
        }

        private void ConstructTopTabBar()
        {
            // The order of the adds fixes the tab indexes: 0 is overview and 1 is extra shifts,
            // with 0 selected at first.
            var toggleButtons = new List<IToggleButton>();
            
            _overviewTextToggleButton = new TextToggleButton(this);
            toggleButtons.Add(_overviewTextToggleButton);

            _extraShiftsTextToggleButton = new TextToggleButton(this);
            toggleButtons.Add(_extraShiftsTextToggleButton);
            
            _topTabBar.SetToggleButtons(toggleButtons, 0);
            
            var set = this.CreateBindingSet<ScheduleTabBarActivity, ScheduleTabBarViewModel>();

            // Checked and unchecked text come from the same property, so a tab's label stays the
            // same when it is selected.
            set.Bind(_overviewTextToggleButton).For(v => v.TextChecked)
                .To(vm => vm.OverviewTabButtonText);

            set.Bind(_extraShiftsTextToggleButton).For(v => v.TextChecked)
                .To(vm => vm.ExtraShiftsTabButtonText);

            set.Bind(_overviewTextToggleButton).For(v => v.TextUnchecked)
                .To(vm => vm.OverviewTabButtonText);

            set.Bind(_extraShiftsTextToggleButton).For(v => v.TextUnchecked)
                .To(vm => vm.ExtraShiftsTabButtonText);

            // OnGlobalLayoutChanged compares the view model's CurrentIndex against 0, so that
            // value follows the bar through this binding.
            set.Bind(_topTabBar).For(v => v.CurrentIndex)
                .To(vm => vm.CurrentIndex);

            set.Bind(_topTabBar).For(v => v.IsHidden)
                .To(vm => vm.IsTabBarHidden);

            set.Apply();
        }
        
        private void InitializeTaskPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields "IsCompleted". The handler is removed before measuring so the layout
            // listener is added only once.
            if (e.PropertyName == nameof(ViewModel.InitializeTask.IsCompleted))
            {
                ViewModel.InitializeTask.PropertyChanged -= InitializeTaskPropertyChanged;
                MeasureTopTabBar();
            }
        }
        
        private void MeasureTopTabBar()
        {
            // A view tree observer only reports layouts for an attached view, so a detached bar
            // waits for attachment first.
            if (_topTabBar.IsAttachedToWindow)
            {
                 _topTabBar.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
            }
            else
            {
                _topTabBar.ViewAttachedToWindow += OnScrollViewAttachedToWindow;
            }
        }
        
        private void ShowTutorialIfNeeded()
        {
            // Screen y coordinates below are reduced by this top inset before being passed to the
            // overlay.
            int notchOffset = 0;

            // DisplayCutout exists from API 28. Without a cutout, or on older versions, the top of
            // the visible frame is used instead.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
            {
                DisplayCutout displayCutout = Window.DecorView.RootWindowInsets.DisplayCutout;
                if (displayCutout != null)
                {
                    notchOffset = displayCutout.SafeInsetTop;
                }
                else
                {
                    notchOffset = GetStatusBarHeight();
                }
            }
            else
            {
                notchOffset = GetStatusBarHeight();
            }

            var view = (View)_header.NavigationFirstRightImageButton;
            int viewSize = (int)_header.NavigationFirstRightImageButton.Height;

            var locationOnScreenOverviewButton =
                TutorialOverlayView.GetLocationOnScreen(view);
            var viewHeight = view.Height;
            // For example, a button at (100, 300) with height 60 and an offset of 24 gives x = 100
            // + 18 = 118 and y = 300 − 24 + 54 = 330, with the button height as its size.
            var parameters = new TutorialOverlayParameters(
                // Round to center of imageButton
                locationOnScreenOverviewButton[0] + (int)(viewHeight * 0.3),
                locationOnScreenOverviewButton[1] - notchOffset + (int)(0.9 * viewHeight),
                viewSize
            );

            var parametersList = new List<TutorialOverlayParameters>()
            {
                parameters
            };
 
            // The list ends with three entries when the tab bar shows (button, overview tab, extra
            // shifts tab) and two when it is hidden (button, title field).
            if (!ViewModel.IsTabBarHidden)
            {
                // Pin first circle to centre of first tab.
                var requiredWidthPerTab = _overviewTextToggleButton.Width;
                var overviewTutorialCircleSize = _overviewTextToggleButton.Height * 0.85;
                var locationOnScreenOverviewTextToggleButton =
                    TutorialOverlayView.GetLocationOnScreen(_overviewTextToggleButton);

                // For example, a tab at x = 0 with width 200 and height 100 gives size 85, x =
                // (int)(0 + 100 − 42.5) = 57 and y = tab y − offset + 148.75, truncated.
                var overviewTutorialParameters = new TutorialOverlayParameters(
                    (int)(locationOnScreenOverviewTextToggleButton[0] + requiredWidthPerTab / 2 -
                          overviewTutorialCircleSize / 2),
                    (int)(locationOnScreenOverviewTextToggleButton[1] - notchOffset + overviewTutorialCircleSize * 1.75),
                    (int)overviewTutorialCircleSize);

                var extraShiftsTutorialCircleSize = _extraShiftsTextToggleButton.Height * 0.9;
                var locationOnScreenExtraShiftsTextToggleButton =
                    TutorialOverlayView.GetLocationOnScreen(_extraShiftsTextToggleButton);
                var extraShiftsTutorialParameters = new TutorialOverlayParameters(
                    (int)(locationOnScreenExtraShiftsTextToggleButton[0] + requiredWidthPerTab / 2 -
                          extraShiftsTutorialCircleSize / 2),
                    (int)(locationOnScreenExtraShiftsTextToggleButton[1] - notchOffset +
                          extraShiftsTutorialCircleSize * 1.75),
                    (int)extraShiftsTutorialCircleSize
                );


                parametersList.Add(overviewTutorialParameters);
                parametersList.Add(extraShiftsTutorialParameters);
            }
            else
            {
                var navigationBarTextField = _header.NavigationBar.TextField as View;
                // Half the title field's height serves both as the circle size and as its x and y
                // offsets.
                var infoHintViewSize = (int)(navigationBarTextField.Height * 0.5);
                var locationOnScreenInfoHintButton =
                    TutorialOverlayView.GetLocationOnScreen(navigationBarTextField);
                var infoHintParameters = new TutorialOverlayParameters(
                    locationOnScreenInfoHintButton[0] + infoHintViewSize,
                    locationOnScreenInfoHintButton[1] - notchOffset + 2 * infoHintViewSize,
                    infoHintViewSize
                );
                
                parametersList.Add(infoHintParameters);
            }

            // The command is not awaited here; it runs on a thread-pool thread and this method
            // returns at once.
            Task.Run(async () =>
            {
                await ViewModel.ShowTutorialCommand.ExecuteAsync(parametersList);
            });
        }

        private int GetStatusBarHeight()
        {
            Rect rectangle = new Rect();
            Window.DecorView.GetWindowVisibleDisplayFrame(rectangle);
            // The visible frame starts below the status bar, so its top equals the bar's height.
            int statusBarHeight = rectangle.Top;

            return statusBarHeight;
        }

        /// <summary>
        /// Runs on every layout pass. It unsubscribes only after showing the tutorial, so while
        /// another tab is current it keeps listening and tries again later.
        /// </summary>
        private void OnGlobalLayoutChanged(object sender, EventArgs e)
        {
            if (ViewModel.CurrentIndex == 0)
            {
                ShowTutorialIfNeeded();
                
                // Removing a handler from an observer that is no longer alive throws, hence the
                // IsAlive check.
                if (sender is ViewTreeObserver viewTreeObserver && viewTreeObserver.IsAlive)
                {
                    viewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
                }
            }
        }

        /// <summary>
        /// One-shot: it unhooks itself, then listens for layouts through the now-attached view's
        /// observer.
        /// </summary>
        private void OnScrollViewAttachedToWindow(object sender, View.ViewAttachedToWindowEventArgs e)
        {
            e.AttachedView.ViewAttachedToWindow -= OnScrollViewAttachedToWindow;
            e.AttachedView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
        }
    }
}
