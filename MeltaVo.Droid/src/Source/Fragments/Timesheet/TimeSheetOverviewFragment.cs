/*
 * A fragment that shows the user's timesheet weeks in a pull-to-refresh recycler, with its adapter
 * and refresh state driven by MvvmCross bindings to TimeSheetOverviewSubViewModel, and adapter
 * click events forwarded to that view model's commands. It also builds a start-week picker popup
 * and a dimming backdrop, and attaches both straight to the activity's window decor view so they
 * slide in over the whole screen. Event subscriptions come in pairs: view model, dialog, recycler
 * and adapter handlers are attached in OnResume and detached in OnPause, and the decor views are
 * removed in OnDestroyView. The flags _isAnimating and _weekSelectionPopupOpened are shared by the
 * show, hide, back-press and backdrop-tap paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Timesheet;
using MeltaVo.Core.SubViewModels.TimeSheet;
using MeltaVo.Core.ViewModels;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Controls;
using MeltaVo.Droid.Source.Controls.PickerWheel.Adapter.SimpleAdapters;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents;
using MeltaVo.Droid.Source.Fragments.Timesheet.Adapter;
using MeltaVo.Droid.Source.Fragments.Timesheet.Listeners;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using MeltaVo.Droid.Source.Layouts.LinearDropdown;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Utilities;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace MeltaVo.Droid.Source.Fragments.Timesheet;

[Register("meltavo.droid.source.fragments.timesheet.TimeSheetOverviewFragment")]
[MvxFragmentPresentation(typeof(MainViewModel),Resource.Id.content_frame,true,PopBackStack = MvxPopBackStack.PopToBottomFragment)]
public class TimeSheetOverviewFragment : MvxBaseFragment<TimeSheetOverviewSubViewModel>, IBackPressHandlingFragment,IPopupMover
{
    private IBlockingLoader _blockingLoader;
    private WheelVerticalPickerView _weekPicker;
    private ListWheelAdapter<TimesheetWeek> _weekPickerAdapter;
    private LinearLayout _popupTopButton;
    private QuickSupportDialog _quickSupportDialog;
    private LinearLayout _backFadeView;
    /// <summary>
    /// Records that _backFadeView was actually attached to the decor, so OnDestroyView removes only
    /// a view it added; the decor outlives this fragment's view, so anything left there would stay
    /// on screen.
    /// </summary>
    private bool _backFadeAddedToDecor = false;
    private LinearLayout _popupContentView;
    private bool _popupContentAddedToDecor = false;
    private DynamicRecyclerView _timesheetRecycler;
    private TimesheetsAdapter _timesheetAdapter;
    
    /// <summary>
    /// True from the start of a show or hide slide until its completion callback runs; it makes
    /// repeat taps on the selected week or on the backdrop do nothing while a slide is running.
    /// </summary>
    private bool _isAnimating = false;
    /// <summary>
    /// Set only when the show animation completes and cleared only when the hide animation
    /// completes, so during the opening slide it is still false.
    /// </summary>
    private bool _weekSelectionPopupOpened = false;
    /// <summary>
    /// Raised with true when the view model's FeedBackText becomes non-empty, and with false when
    /// it becomes empty.
    /// </summary>
    public event EventHandler<bool> OnAvailableTimeSheetChanged;

    public override int LayoutResource => Resource.Layout.fragment_timesheet_overview;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);

        this.EnsureBindingContextIsSet();
        
        // The order below matters: InitRecycler creates _timesheetAdapter before
        // ApplySwipeRefresherTheme and InitBindings use it, and the loader must exist before
        // InitBindings binds it.
        _timesheetRecycler = RootView.FindViewById<DynamicRecyclerView>(Resource.Id.fragment_timesheet_recycler);
        _blockingLoader = new BlockingLoader(Context);
        
        InitiateSelectionPopup();
        InitRecycler();
        ApplySwipeRefresherTheme();
        InitBindings();
        SetupQuickSupportDialog();

        // Subscribed here and removed in OnDestroy rather than in OnResume/OnPause, so edits to
        // sheets trigger a reload even while the fragment is paused.
        ViewModel.UpdatedSheetsFromEdit += OnSheetsUpdated;
        
        // A recreated view whose view model still holds weeks keeps them; only an empty or null
        // list starts a reload.
        if (ViewModel.TimeSheetWeeks is null || ViewModel.TimeSheetWeeks.Count == 0)
        {
            // Init table logic etc.
            ReloadSheets();
        }

        return RootView;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        ViewModel.UpdatedSheetsFromEdit -= OnSheetsUpdated;
    }

    public override void OnDestroyView()
    {
        // The backdrop and popup live in the activity's decor, not in RootView, so they must be
        // detached by hand before the view is destroyed.
        ViewGroup? decor = GetDecorView();

        if (_backFadeAddedToDecor && _backFadeView is not null)
        {
            decor?.RemoveView(_backFadeView);
            _backFadeAddedToDecor = false;
        }

        if (_popupContentAddedToDecor && _popupContentView is not null)
        {
            decor?.RemoveView(_popupContentView);
            _popupContentAddedToDecor = false;
        }

        base.OnDestroyView();
    }

    public override void OnResume()
    {
        base.OnResume();
        // Every handler attached here is detached in OnPause, so resuming again never adds a
        // second subscription.
        ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
        ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
        ViewModel.WillNavigateToSupportView += OnWillSupportToSupportView;
        
        if(_quickSupportDialog is not null)
            _quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
            
        if(_timesheetRecycler is not null)
            _timesheetRecycler.OnSwipeRefresh += OnSwipeRefreshTriggered;

        if (_timesheetAdapter is not null)
        {
            _timesheetAdapter.ClickedForNavigation += OnNavigateByWeekClick;
            _timesheetAdapter.LoadMoreClicked += LoadMoreClicked;
            _timesheetAdapter.ShowMoreInfo += ShowMoreInfoClicked;
            _timesheetAdapter.HideMoreInfo += HideMoreInfoClicked;
        }
    }

    public override void OnPause()
    {
        base.OnPause();
        ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
        ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
        ViewModel.WillNavigateToSupportView -= OnWillSupportToSupportView;
        
        if(_quickSupportDialog is not null)
            _quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
        
        if(_timesheetRecycler is not null)
            _timesheetRecycler.OnSwipeRefresh -= OnSwipeRefreshTriggered;

        if (_timesheetAdapter is not null)
        {
            _timesheetAdapter.ClickedForNavigation -= OnNavigateByWeekClick;
            _timesheetAdapter.LoadMoreClicked -= LoadMoreClicked;
            _timesheetAdapter.ShowMoreInfo -= ShowMoreInfoClicked;
            _timesheetAdapter.HideMoreInfo -= HideMoreInfoClicked;
        }
    }

    #region Binding
    private void InitBindings()
    {
        var set = this.CreateBindingSet<TimeSheetOverviewFragment, TimeSheetOverviewSubViewModel>();

        // The bindings below push view model state into the adapter, recycler and blocking loader;
        // set.Apply() at the end activates them all together.
        set.Bind(_timesheetAdapter).For(ad => ad.Timesheets).To(vm => vm.TimeSheetWeeks);
        set.Bind(_timesheetAdapter).For(ad => ad.LoadMoreEnabled).To(vm => vm.LoadMoreEnabled);
        set.Bind(_timesheetAdapter).For(ad => ad.ShowLoadingMore).To(vm => vm.IsLoadingPreviousWeeks);
        set.Bind(_timesheetAdapter).For(ad => ad.LoadMoreButtonText).To(vm => vm.LoadMoreWeeksText);
        set.Bind(_timesheetAdapter).For(ad => ad.LoadMoreStatusText).To(vm => vm.LoadingMoreWeekText);
        set.Bind(_timesheetAdapter).For(ad => ad.HasExternalPayroll).To(vm => vm.HasExternalPayroll);
        set.Bind(_timesheetRecycler).For(rv => rv.IsRefreshing).To(vm => vm.IsRefreshing);
        // Pull-to-refresh stays disabled until the view model reports that a first load has
        // finished.
        set.Bind(_timesheetRecycler).For(rv => rv.SwipeRefreshEnabled).To(vm => vm.HasLoadedOnce);
        set.Bind(_timesheetAdapter).For(ad => ad.ExternalPayrollTitleText).To(vm => vm.ExternalPayrollTitle);
        set.Bind(_timesheetAdapter).For(ad => ad.ExternalPayrollDescriptionText).To(vm => vm.ExternalPayrollDescription);
        set.Bind(_timesheetAdapter).For(ad => ad.ExternalPayrollButtonText).To(vm => vm.ExternalPayrollButtonText);
        set.Bind(_timesheetAdapter).For(ad => ad.WeekSelectionTitleText).To(vm => vm.StartWeekCardTitleText);
        set.Bind(_timesheetAdapter).For(ad => ad.WeekSelectionSelectedWeekText).To(vm => vm.SelectedStartWeekTitle);
        set.Bind(_timesheetAdapter).For(ad => ad.WeekSelectionStartButtonText).To(vm => vm.StartText);
        set.Bind(_timesheetAdapter).For(ad => ad.WeekSelectionQuestionText).To(vm => vm.ExtraInfoTitle);
        set.Bind(_timesheetAdapter).For(ad => ad.WeekSelectionAnswerText).To(vm => vm.ExtraInfoMessage);
        set.Bind(_timesheetAdapter).For(ad => ad.ShowMoreInfoCommand).To(vm => vm.ShowMoreInfoPickerCommand);
        set.Bind(_timesheetAdapter).For(ad => ad.FeedBackText).To(vm => vm.FeedBackText);
        set.Bind(_timesheetAdapter).For(ad => ad.IsRefreshingInline).To(vm => vm.IsRefreshingInline);
        set.Bind(_timesheetAdapter).For(ad => ad.LastServiceStatus).To(vm => vm.LastServiceStatus);
        set.Bind(_blockingLoader).For(p => p.Active).To(vm=>vm.IsLoaderVisible);
        
        
        set.Apply();
    }

    private void OnSheetsUpdated(object sender, EventArgs e)
    {
        ReloadSheets();
    }
    #endregion
    
    #region Dialogs
    private void SetupQuickSupportDialog()
    {
        // Tapping outside the dialog does not cancel it; it closes only through
        // CloseDialogRequested, which runs CloseQuickSupportCommand, or through the dismiss before
        // support navigation.
        _quickSupportDialog = new QuickSupportDialog(Activity);
        _quickSupportDialog.SetCanceledOnTouchOutside(false);
    }

    private void OnWillSupportToSupportView(object sender, EventArgs e)
    {
        _quickSupportDialog?.Dismiss();
    }

    private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
    {
        // The view model supplies the reply buttons as event data, and the title is read from it
        // when the dialog opens.
        _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
    }
    
    private void OnCloseQuickSupportDialog(object sender, EventArgs e)
    {
        ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
    }
    
    private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only changes to FeedBackText are forwarded; every other property change is ignored here.
        if (nameof(TimeSheetOverviewSubViewModel.FeedBackText).Equals(e.PropertyName))
        {
            bool availableFeedback = !string.IsNullOrEmpty(ViewModel.FeedBackText);
            RaiseAvailableSheetsChanged(availableFeedback);
        }
    }

    private void RaiseAvailableSheetsChanged(bool feedbackTextAvailable)
    {
        OnAvailableTimeSheetChanged?.Invoke(this, feedbackTextAvailable);
    }
    #endregion
    
    #region Init recycler + adapter
    private void InitRecycler()
    {
        var manager = new DropdownLinearLayoutManager(Context)
        {
            Orientation = LinearLayoutManager.Vertical
        };

        // Click callbacks are set as delegates once here, while the adapter's events are attached
        // and detached in OnResume/OnPause.
        _timesheetAdapter = new TimesheetsAdapter(this);
        _timesheetAdapter.OnSelectedWeekClicked = OnSelectedWeekClicked;
        _timesheetAdapter.OnStartWeekClicked = OnStartWeekClicked;
        _timesheetAdapter.OnExternalPayrollButtonClicked = OnExternalPayrollButtonClicked;
        
        _timesheetRecycler.SetLayoutManager(manager);
        // With this set to false, the refresh spinner is left to the IsRefreshing binding instead
        // of stopping when data changes.
        _timesheetRecycler.ShouldStopRefreshingOnDataChanges = false;
        _timesheetRecycler.SetAdapter(_timesheetAdapter);
    }

    private void OnSelectedWeekClicked()
    {
        PresentWeekSelection();
    }

    private void OnStartWeekClicked()
    {
        ViewModel?.StartCommand?.ExecuteAsync();
    }

    private void OnExternalPayrollButtonClicked()
    {
        ViewModel?.ExternalPayrollButtonClicked?.ExecuteAsync();
    }
    
    private void ApplySwipeRefresherTheme()
    {
        var colors = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.component_color_content);
        var accentColors = ThemeUtilities.ObtainThemeColor(Context, Resource.Attribute.theme_color_accent);
        // The spinner cycles through the content colour and the accent colour from the current
        // theme, passed as ARGB ints.
        _timesheetRecycler.SetRefresherColorSchemeColors(new [] { colors.ToArgb(), accentColors.ToArgb() });
    }
    #endregion 
    
    #region Actions
    private void LoadMoreClicked(object sender, EventArgs e)
    {
        // The command runs only when CanExecute allows it, and its task is discarded, so the click
        // handler returns at once.
        if (ViewModel != null && ViewModel.LoadMoreWeeksCommand.CanExecute())
        {
            _ = ViewModel.LoadMoreWeeksCommand.ExecuteAsync();
        }
    }
    
    private void ShowMoreInfoClicked(object sender, TimesheetWeekNavigationEventArgs e)
    {
        // The first parameter is true to show and false to hide; the second is true only for a
        // non-null week whose IsFout is set, and a null week gives false.
        ViewModel?.ShowMoreInfoWeekCommand?.ExecuteAsync(new ShowMoreInfoWeekParameters(true, e.Week is { IsFout: true}));
    }
    
    private void HideMoreInfoClicked(object sender, TimesheetWeekNavigationEventArgs e)
    {
        ViewModel?.ShowMoreInfoWeekCommand?.ExecuteAsync(new ShowMoreInfoWeekParameters(false, e.Week is { IsFout: true}));
    }
    
    private void OnNavigateByWeekClick(object sender, TimesheetWeekNavigationEventArgs args)
    {
        if (ViewModel != null && args.Week != null)
        {
            // SelectedWeek is assigned before the command runs so the details command works on the
            // tapped week.
            ViewModel.SelectedWeek = args.Week;
            ViewModel.ShowWeekDetailsCommand?.ExecuteAsync();
        }
    }

    private void OnSwipeRefreshTriggered(object sender, EventArgs e)
    {
        ReloadSheets();
    }
    
    private void ReloadSheets()
    {
        // A reload asked for while ReloadCommand cannot execute is dropped, not queued; swipe
        // refresh, edit updates and the first load all go through this check.
        if(ViewModel == null || !ViewModel.ReloadCommand.CanExecute())
            return;
        
        _ = ViewModel.ReloadCommand.ExecuteAsync();
    }
    #endregion
    
    #region Selection popup

    private void InitiateSelectionPopup()
    {
        var ctx = Activity;
        
        // Without an activity no popup views are built, and nothing is added to the decor.
        if(ctx is null)
            return;
        
        _backFadeView = new LinearLayout(ctx);
        ViewGroup.LayoutParams fadeBackParams =
            new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        _backFadeView.LayoutParameters = fadeBackParams;
        // The backdrop starts fully transparent and not clickable; ShowBackFadeAnimated fades it
        // to half opacity and only then makes it respond to taps.
        _backFadeView.SetBackgroundColor(Color.Black);
        _backFadeView.Clickable = false;
        _backFadeView.Alpha = 0f;

        _popupContentView = new LinearLayout(ctx);
        _popupContentView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        _popupContentView.Orientation = Orientation.Vertical;

        LinearLayout mainContent = LayoutInflater.From(ctx)?.Inflate(Resource.Layout.layout_vertical_single_picker_selection_popup, null, false) as LinearLayout;
        // A clickable content root takes the touches on the popup itself, so they do not reach
        // views underneath it.
        mainContent!.Clickable = true;
        _weekPicker = mainContent.FindViewById<WheelVerticalPickerView>(Resource.Id.vertical_single_selection_picker_picker);
        _popupTopButton = mainContent.FindViewById<LinearLayout>(Resource.Id.vertical_single_selection_picker_topcontainer);
        _popupTopButton.Click += OnWeekPopupButtonClicked;
        InitiateWeekSelectionPopup();
        _popupContentView.AddView(mainContent);
        
        // This listener receives the fragment as its IPopupMover, which is how MoveBelowDecor is
        // reached to place the popup from its measured height.
        _popupContentView.ViewTreeObserver.AddOnGlobalLayoutListener(new WeekSelectionPopupViewTreeLayoutListener(_popupContentView, this));
        
        View shadow = new View(ctx);
        shadow.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        shadow.LayoutParameters.Height = MeltaVo.Droid.Source.Utilities.ThemeUtilities.ObtainThemeDimension(Activity, Resource.Attribute.element_shadow_elevation_small, 10);
        shadow.SetBackgroundResource(Resource.Drawable.regular_gradient_shadow_element_up);
        shadow.Alpha = 0.3f;
        
        // Inserting at index 0 puts the upward shadow strip above the picker content in the
        // vertical layout.
        _popupContentView.AddView(shadow, 0);

        ViewGroup? decor = Activity.Window.DecorView as ViewGroup;

        if (decor is not null)
        {
            // Both views are inserted at index 0 and then brought to the front, so they draw above
            // the activity's existing content; the backdrop goes first, so the popup ends up above
            // it.
            decor.AddView(_backFadeView, 0);
            _backFadeView.BringToFront();
            _backFadeAddedToDecor = true;
            
            decor.AddView(_popupContentView, 0);
            _popupContentView.BringToFront();
            _popupContentAddedToDecor = true;
        }
    }
    
    bool IPopupMover.MoveBelowDecor(View popup)
    {
        ViewGroup? decor = GetDecorView();

        if (decor is null)
            return false;

        // Open places the popup's bottom on the decor's bottom edge, closed places it fully below;
        // for a 2000 px decor and 600 px popup that is 1400 or 2600.
        int top = _weekSelectionPopupOpened
            ? decor.Height - _popupContentView.MeasuredHeight
            : decor.Height + _popupContentView.MeasuredHeight;
        _popupContentView.SetY(top);
        return true;
    }
    
    private void InitiateWeekSelectionPopup()
    {
        // The wheel is built over TimeSheetStartWeeks, so wheel indexes match indexes into that
        // list, which OnWeekPickerFinishedScrolling relies on.
        _weekPickerAdapter = new ListWheelAdapter<TimesheetWeek>(Activity, ViewModel.TimeSheetStartWeeks, Resource.Layout.wheel_display_dates, Resource.Id.wheel_displaytext);
        _weekPicker.ItemClicked += OnWeekPickerItemClick;
        _weekPicker.SetAdapter(_weekPickerAdapter);
        _weekPicker.ScrollFinished += OnWeekPickerFinishedScrolling;
        
        if (ViewModel.SelectedStartWeek is not null)
        {
            _weekPicker.SetCurrentItem(GetIndexForTimeSheetWeek(ViewModel.SelectedStartWeek));
        }
    }
    
    /// <summary>
    /// Matches by Key, not by reference; with start week keys A, B, C a week with key C gives 2,
    /// and a key that is not found gives 0, which selects the first wheel item.
    /// </summary>
    private int GetIndexForTimeSheetWeek(TimesheetWeek week)
    {
        int index = 0;
        foreach (TimesheetWeek startWeek in ViewModel.TimeSheetStartWeeks)
        {
            if (week.Key.Equals(startWeek.Key))
            {
                return index;
            }
            index++;
        }

        return 0;
    }
    
    private void OnWeekPickerItemClick(object sender, WheelItemEventArgs e)
    {
        // A tapped item is scrolled to with animation; the selection itself is reported only when
        // scrolling finishes.
        e.WheelView.SetCurrentItem(e.ItemIndex, true);
    }

    private void OnWeekPickerFinishedScrolling(object sender, WheelEventArgs e)
    {
        int index = e.WheelView.CurrentItemIndex;
        // The wheel position is mapped back to the same list the adapter was built from and passed
        // to SelectWeekCommand.
        ViewModel.SelectWeekCommand.ExecuteAsync(ViewModel.TimeSheetStartWeeks[index]);
    }
    
    private void OnWeekPopupButtonClicked(object sender, EventArgs e)
    {
        HideWeekSelectionAnimated();
    }

    private void PresentWeekSelection()
    {
        // A tap during a running slide is ignored instead of starting a second animation.
        if(_isAnimating)
            return; // Nothing to do, we're already animating

        ShowWeekSelectionAnimated();
    }
    
    public void ShowWeekSelectionAnimated()
    {
        ViewGroup? decorGroup = GetDecorView();

        if (decorGroup is null)
            return;
        
        _isAnimating = true;
        // The target Y aligns the popup's bottom with the decor's bottom, the same position
        // MoveBelowDecor uses for the open state.
        int topY = decorGroup.Height - _popupContentView.MeasuredHeight;

        ShowBackFadeAnimated();
        
        AnimationAction viewAnimated = OnWeekSelectionPopupAnimatedToVisible;
        
        AnimationUtilities.DoTranslationAnimation(_popupContentView, Translation.Vertical, topY, false, viewAnimated,
            300, 0);
    }

    private void OnWeekSelectionPopupAnimatedToVisible()
    {
        // The popup counts as open only after the slide ends, so a back press during the opening
        // slide is not consumed.
        _weekSelectionPopupOpened = true;
        _isAnimating = false;
    }

    public void HideWeekSelectionAnimated()
    {
        ViewGroup? decorGroup = GetDecorView();

        if (decorGroup is null)
            return;

        // Unlike PresentWeekSelection, hiding does not check _isAnimating, so the top button or
        // the back key can start it while another slide runs.
        _isAnimating = true;
        HideBackFadeAnimated();
        
        AnimationAction viewAnimated = OnWeekSelectionPopupAnimatedToGone;
        
        // The target decor height plus the popup height moves the popup fully off the bottom of
        // the screen, matching the closed position in MoveBelowDecor.
        AnimationUtilities.DoTranslationAnimation(_popupContentView, Translation.Vertical,
            decorGroup.Height + _popupContentView.MeasuredHeight, false, viewAnimated, 300, 0);
    }

    private void OnWeekSelectionPopupAnimatedToGone()
    {
        _weekSelectionPopupOpened = false;
        _isAnimating = false;
    }

    private ViewGroup? GetDecorView()
    {
        if (Activity is null)
            return null;

        ViewGroup? decorGroup = Activity.Window.DecorView as ViewGroup;

        if (decorGroup is null)
            return null;

        return decorGroup;
    }
    
    private void ShowBackFadeAnimated()
    {
       // The backdrop is made visible before fading in because the hide path leaves it Gone.
       _backFadeView.Visibility = ViewStates.Visible;

        void AnimationAction()
        {
            // The click handler is attached only after the fade-in ends, and the hide callback
            // detaches it, so each open adds exactly one subscription.
            _backFadeView.Clickable = true;
            _backFadeView.Click += OnBackFadeClicked;
        }
        
        AnimationUtilities.DoAlphaAnimation(_backFadeView, 0.5f, AnimationAction,
            300, 0);
    }

    private void OnBackFadeClicked(object sender, EventArgs e)
    {
        // Taps on the backdrop are ignored while a slide is running.
        if (_isAnimating) return;
        HideWeekSelectionAnimated();
    }

    private void HideBackFadeAnimated()
    {
        // The backdrop becomes non-clickable and Gone only after it has faded out, so it stops
        // taking touches once hidden.
        void AnimationAction()
        {
            _backFadeView.Clickable = false;
            _backFadeView.Click -= OnBackFadeClicked;
            _backFadeView.Visibility = ViewStates.Gone;
        }
        
        AnimationUtilities.DoDisappearAlphaAnimation(_backFadeView, AnimationAction,
            300, 0);
    }
    
    bool IBackPressHandlingFragment.HandleBackPress()
    {
        // Back is consumed only while the popup is fully open; otherwise false hands the press on
        // to the default handling.
        if (_weekSelectionPopupOpened)
        {
            HideWeekSelectionAnimated();
            return true;
        }

        return false;
    }
    #endregion
}
