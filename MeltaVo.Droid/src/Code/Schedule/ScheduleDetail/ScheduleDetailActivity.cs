/*
 * Shows a scheduled shift's details and its collapsible shift history. OnCreate builds a padded
 * container as the expansion panel's content and binds the header and the loader. It also hands
 * the view model a scroll-to-top callback and listens for view-model changes, so the history list
 * is rebuilt whenever ShiftDetail arrives with history. The panel's expansion event is attached
 * only while the activity is resumed. Each expand or collapse is reported to the view model, and
 * an expand also scrolls to the bottom after a short wait. Container lookups come before
 * SetStyling, which pads those containers.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Containers;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;

using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using System.ComponentModel;
using MeltaVo.Core.Code.Schedule.ScheduleDetail;
using MeltaVo.Droid.Extensions;
using Color = System.Drawing.Color;
using MileFen.Droid.Source.Molecules.Pills;

namespace MeltaVo.Droid.Code.Schedule.ScheduleDetail;

using Android.Widget;
using Android.App;
using Common;
using MileFen.Droid.Source.Molecules.Containers;
using MvvmCross.Binding.BindingContext;

[Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "Schedule detail", WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
public class ScheduleDetailActivity : BaseActivity<ScheduleDetailViewModel>
{
    //Molecules
    private ExpansionPanel _shiftHistoryExpansionPanel;

    private ScrollView _scrollView;
    
    // Buttons
    private MileFen.Droid.Source.Molecules.Containers.Container _containerDate;
    private MileFen.Droid.Source.Molecules.Containers.Container _containerCompany;
    private MileFen.Droid.Source.Molecules.Containers.Container _containerTask;
    private MileFen.Droid.Source.Molecules.Containers.Container _containerLocation;
    private MileFen.Droid.Source.Molecules.Containers.Container _containerDemo;
    private MileFen.Droid.Source.Molecules.Containers.Container _containerInstruction;

    protected override void OnCreate(Bundle bundle)
    {
        base.OnCreate(bundle);
        SetContentView(Resource.Layout.ScheduleDetailActivity);

        _scrollView = FindViewById<ScrollView>(Resource.Id.scrollView);
        var header = FindViewById<Header>(Resource.Id.header);

        // History entries are added to this container rather than to the panel directly, and the
        // Application context is used both for it and for each entry text field.
        var containerHistory = new MileFen.Droid.Source.Molecules.Containers.Container(Android.App.Application.Context)
        {
            PaddingLeft = 30,
            PaddingRight = 30,
            PaddingTop = 10,
            PaddingBottom = 0,
            Spacing = 5
        };

        _shiftHistoryExpansionPanel = FindViewById<ExpansionPanel>(Resource.Id.expansionPanelShiftHistory);
        _shiftHistoryExpansionPanel.ContentContainer = containerHistory;
        // Set once from the view model rather than bound, so the view model must be ready right
        // after base.OnCreate.
        _shiftHistoryExpansionPanel.LeftImageResource = ViewModel.ImageResourceShiftHistory;
        _shiftHistoryExpansionPanel.PaddingLeft = 0;
        _shiftHistoryExpansionPanel.PaddingRight = 0;

        // Only direct children that are Containers lose their horizontal padding, while other
        // child types and deeper views keep theirs.
        for (int i = 0; i < _shiftHistoryExpansionPanel.ChildCount; i++)
        {
            var child = _shiftHistoryExpansionPanel.GetChildAt(i);
            if (child is MileFen.Droid.Source.Molecules.Containers.Container childContainer)
            {
                childContainer.PaddingLeft = 0;
                childContainer.PaddingRight = 0;
            }
        }

        containerHistory.PaddingTop = 10;
        _shiftHistoryExpansionPanel.DividerColor = Color.Transparent;

        // Tightens the job requirement pill to 5 units above and below.
        var pill = FindViewById<Pill>(Resource.Id.pillJobRequirementName);
        pill.PaddingTop = 5;
        pill.PaddingBottom = 5;

        var loader = new BlockingLoader(this);

        var set = this.CreateBindingSet<ScheduleDetailActivity, ScheduleDetailViewModel>();

        set.Bind(header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
        set.Bind(header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);

        // Blocks the screen while the schedule detail is still loading.
        set.Bind(loader).For(p => p.Active).To(vm => vm.GetScheduleDetailNotifyTask.IsNotCompleted);

        set.Apply();

        // Lets the view model scroll the page back to the top without referencing the view.
        ViewModel.ActionScrollToTop = ScrollScrollViewToTop;
        ViewModel.PropertyChanged += OnViewModelPropertyChanged;

        // Covers detail that is already loaded when the screen is created, while later arrivals
        // are handled by the property-changed handler.
        if (ViewModel.ShiftDetail?.History != null)
        {
            FillShiftHistory();
        }

        _containerDate = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.containerDate);
        _containerCompany = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.containerCompany);
        _containerTask = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.containerTask);
        _containerLocation = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.containerLocation);
        _containerDemo = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.containerDemo);
        _containerInstruction = FindViewById<MileFen.Droid.Source.Molecules.Containers.Container>(Resource.Id.containerInstruction);

        UpdatebuttonMargins();
        SetStyling();
    }

    protected override void OnResume()
    {
        base.OnResume();

        if (_shiftHistoryExpansionPanel != null)
        {
            // Removing the handler before adding it keeps at most one subscription, so each
            // expansion change is handled once.
            _shiftHistoryExpansionPanel.ExpansionChanged -= OnShiftHistoryExpansionPanelExpansionChanged;
            _shiftHistoryExpansionPanel.ExpansionChanged += OnShiftHistoryExpansionPanelExpansionChanged;
        }
    }

    protected override void OnPause()
    {
        base.OnPause();

        if (_shiftHistoryExpansionPanel != null)
        {
            // Detached while paused, so expansion changes are not handled while the activity is in
            // the background.
            _shiftHistoryExpansionPanel.ExpansionChanged -= OnShiftHistoryExpansionPanelExpansionChanged;
        }
    }

    protected override void OnDestroy()
    {
        // Pairs with the subscription made in OnCreate.
        ViewModel.PropertyChanged -= OnViewModelPropertyChanged;

        base.OnDestroy();
    }

    private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Other properties are ignored. For example, a ShiftDetail change whose History is null
        // leaves the current entries in place.
        if (e.PropertyName == nameof(ViewModel.ShiftDetail) && ViewModel.ShiftDetail?.History != null)
        {
            FillShiftHistory();
        }
    }

    private void FillShiftHistory()
    {
        // Nothing is drawn if the panel's content is not a Container.
        if (_shiftHistoryExpansionPanel.ContentContainer is MileFen.Droid.Source.Molecules.Containers.Container contentContainer)
        {
            // Clearing first makes each call a full rebuild, so repeated ShiftDetail changes
            // replace the list instead of appending to it. For example, three history entries
            // always give exactly three text fields.
            contentContainer.RemoveAllViews();

            for (int i = 0; i < ViewModel.ShiftDetail.History.Count; i++)
            {               
                var textField = new BodySTextField(Android.App.Application.Context)
                {
                    Text = ViewModel.ShiftDetail.History[i].ToString(),
                    TextTintColor = ViewModel.ShiftDetail.ShiftHistoryColor                    
                };

                contentContainer.AddView(textField);
            }
        }
    }
    #region ExpansionPanel

    private void OnShiftHistoryExpansionPanelExpansionChanged(object sender, System.EventArgs e)
    {
        if (_shiftHistoryExpansionPanel != null)
        {
            // Reports the new expansion state, and the returned task is not awaited.
            ViewModel?.ExpansionPanelHistoryClickedCommand?.ExecuteAsync(_shiftHistoryExpansionPanel.IsExpanded);

            if (_shiftHistoryExpansionPanel.IsExpanded)
            {
                // The discarded task lets the handler return at once while the delayed scroll
                // runs.
                _ = ScrollScrollViewToBottom();
            }
        }
    }

    private async Task ScrollScrollViewToBottom()
    {
        // Waits 250 ms so the expanded content is laid out before the view scrolls to the new
        // bottom.
        await Task.Delay(250);
        _scrollView?.FullScroll(FocusSearchDirection.Down);
    }

    private void ScrollScrollViewToTop()
    {
        _scrollView?.ScrollTo(0, 0);
    }

    private void UpdatebuttonMargins()
    {
        // The buttons are looked up locally because they are needed only for this one-time margin
        // update.
        var buttonCheckin = FindViewById<PrimarySmallDefaultButton>(Resource.Id.buttonCheckin);
        var buttonDemandReduction = FindViewById<PrimarySmallDefaultButton>(Resource.Id.buttonDemandReduction);
        var buttonMessage = FindViewById<SecondarySmallDefaultButton>(Resource.Id.buttonMessage);

        buttonCheckin.UpdateMarginIfNeeded(5f);
        buttonDemandReduction.UpdateMarginIfNeeded(5f);
        buttonMessage.UpdateMarginIfNeeded(5f);
    }

    #endregion
    #region Private Methods
    private void SetStyling()
    {
        // All six detail containers share this 30-unit left inset.
        var containerLeftPadding = 30f;

        _containerDate.PaddingLeft = containerLeftPadding;
        _containerCompany.PaddingLeft = containerLeftPadding;
        _containerTask.PaddingLeft = containerLeftPadding;
        _containerLocation.PaddingLeft = containerLeftPadding;
        _containerDemo.PaddingLeft = containerLeftPadding;
        _containerInstruction.PaddingLeft = containerLeftPadding;
    }
    #endregion
}
