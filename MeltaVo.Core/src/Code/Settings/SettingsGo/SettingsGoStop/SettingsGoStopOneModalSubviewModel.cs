/*
 * First page of the Go quit flow: the user picks one of four quit reasons, and a free-text field
 * appears only for the last one. Initialize builds the four reason items once, all using the click
 * command, and reselects the item whose index is held in _selectedItem. Clicking a reason selects
 * only that item, shows or hides the text field and enables Next. The selection, the explanation
 * text and the field's visibility are written to the state bundle and read back on reload;
 * Initialize uses the reloaded index to restore the highlight. Next stores a GoStopProvidedReason
 * under the key StorageKeyChosenQuitReason, which page two loads, and then publishes the next
 * step.
 */
#nullable enable
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common.Modals;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;

public class SettingsGoStopOneModalSubviewModel : BaseMultiPageModalSubViewModel
{
    private readonly ITemporaryDataService _temporaryDataService;

    /// <summary>
    /// Index of the reason read back from the state bundle. A value of -1 means none, and
    /// Initialize reselects an item only when the value is 0 or more.
    /// </summary>
    private int _selectedItem = -1;
    /// <summary>
    /// Next starts disabled and is enabled by the first click on a reason.
    /// </summary>
    private bool _isNextButtonDisabled = true;
    private bool _textInputVisible;
    private string? _otherReasonExplanation;
    private MvxNotifyTask? _loaderTask;
    private MvxObservableCollection<GoStopReasonItem> _goStopReasonItems = new();

    public string TitleText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pageone_title, TextType.Title);

    public string BodyText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pageone_body, TextType.Body);

    public string QuitReasonOne =>
        TextService.Format(Messages.Messages.settingsgo_quit_pageone_reason_notifications_action, TextType.Action);

    public string QuitReasonTwo =>
        TextService.Format(Messages.Messages.settingsgo_quit_pageone_reason_holiday_action, TextType.Action);

    public string QuitReasonThree =>
        TextService.Format(Messages.Messages.settingsgo_quit_pageone_reason_not_interested, TextType.Action);

    public string QuitReasonFour =>
        TextService.Format(Messages.Messages.settingsgo_quit_pageone_reason_other_action, TextType.Action);

    public string OtherReasonHintText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pageone_placeholder_give_reason_label, TextType.Label);

    public string NextButtonText =>
        TextService.Format(Messages.Messages.settingsgo_quit_pageone_button_next_action, TextType.Action);

    public string KeyboardToolbarDoneButtonText =>
        TextService.Format(Messages.Messages.actions_keyboard_toolbar_done_action, TextType.Action);

    public string ImageResourceClose =>
        "basic_close";

    public Color TitleTextColor =>
        ColorSets.BrandColor;

    public Color ButtonCloseColor =>
        ColorSets.BrandColor;

    /// <summary>
    /// Each read builds a new command. Every reason item receives one in Initialize, and each runs
    /// the synchronous selection logic.
    /// </summary>
    private IMvxAsyncCommand<int>? ReasonClickedCommand =>
        new MvxAsyncCommand<int>(async index =>
        {
            ExecuteReasonClickedCommand(index);
            await Task.CompletedTask;
        });

    public IMvxAsyncCommand? NextCommand => new MvxAsyncCommand(() =>
    {
        // Wrapping the work in MvxNotifyTask exposes its running state and any error through
        // LoaderTask, so views can bind to them.
        LoaderTask = MvxNotifyTask.Create(ExecuteNextCommand);
        return LoaderTask.Task;
    });

    public bool IsNextButtonDisabled
    {
        get => _isNextButtonDisabled;
        set
        {
            _isNextButtonDisabled = value;
            RaisePropertyChanged(() => IsNextButtonDisabled);
        }
    }

    public bool TextInputVisible
    {
        get => _textInputVisible;
        set
        {
            _textInputVisible = value;
            RaisePropertyChanged(() => TextInputVisible);
        }
    }

    public string? OtherReasonExplanationText
    {
        get => _otherReasonExplanation;
        set
        {
            _otherReasonExplanation = value;
            RaisePropertyChanged(() => OtherReasonExplanationText);
        }
    }

    public MvxNotifyTask? LoaderTask
    {
        get => _loaderTask;
        set => SetProperty(ref _loaderTask, value);
    }

    public MvxObservableCollection<GoStopReasonItem> GoStopReasonItems
    {
        get => _goStopReasonItems;
        private set
        {
            _goStopReasonItems = value;
            RaisePropertyChanged(() => GoStopReasonItems);
        }
    }

    public SettingsGoStopOneModalSubviewModel(ITemporaryDataService temporaryDataService)
    {
        _temporaryDataService = temporaryDataService;
    }

    public override async Task Initialize()
    {
        await base.Initialize();


        // Items are added only when the list is empty, so a second Initialize does not duplicate
        // them. Indexes 0 to 3 follow the order of the reason texts.
        if (GoStopReasonItems?.Count == 0)
        {
            GoStopReasonItems.Add(new GoStopReasonItem(0, QuitReasonOne, ReasonClickedCommand, false));
            GoStopReasonItems.Add(new GoStopReasonItem(1, QuitReasonTwo, ReasonClickedCommand, false));
            GoStopReasonItems.Add(new GoStopReasonItem(2, QuitReasonThree, ReasonClickedCommand, false));
            GoStopReasonItems.Add(new GoStopReasonItem(3, QuitReasonFour, ReasonClickedCommand, false));
        }

        // After reload deliver last state
        if (_selectedItem >= 0)
        {
            // Restores the highlight for the index read back in ReloadFromBundle.
            foreach (var item in GoStopReasonItems)
            {
                if (item.Index == _selectedItem)
                {
                    item.IsSelected = true;
                }
            }
        }
    }

    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        if (GoStopReasonItems != null)
        {
            // Only a selected item writes _selectedItem. When none is selected nothing is stored,
            // and a reload keeps the field's current value.
            foreach (var goQuitReasonItem in GoStopReasonItems)
            {
                if (goQuitReasonItem.IsSelected)
                {
                    SaveStateToBundle(bundle, nameof(_selectedItem), goQuitReasonItem.Index);
                }
            }
        }

        SaveStateToBundle(bundle, nameof(OtherReasonExplanationText), OtherReasonExplanationText);
        SaveStateToBundle(bundle, nameof(TextInputVisible), TextInputVisible);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        _selectedItem = ReloadFromBundle(state, nameof(_selectedItem), _selectedItem);
        OtherReasonExplanationText = ReloadFromBundle(state, nameof(OtherReasonExplanationText), OtherReasonExplanationText);
        TextInputVisible = ReloadFromBundle(state, nameof(TextInputVisible), TextInputVisible);
    }

    private async Task ExecuteNextCommand()
    {
        var goQuitProvidedReason = CreateGoStopReasonItem();

        if (_temporaryDataService != null)
        {
            // The key matches the one page two loads, which is how the chosen reason reaches that
            // page.
            await _temporaryDataService.StoreSelection("StorageKeyChosenQuitReason", goQuitProvidedReason);
        }

        await PublishNextStep();
    }

    private void ExecuteReasonClickedCommand(int index)
    {
        // Marks only the clicked index as selected and clears the rest. For example, a click on 3
        // leaves only the last item selected.
        for (var itemIndex = 0; itemIndex < GoStopReasonItems.Count; itemIndex++)
        {
            GoStopReasonItems[itemIndex].IsSelected = itemIndex == index;
        }

        // The explanation field is shown only while the last reason, the one for other reasons, is
        // selected.
        TextInputVisible = GoStopReasonItems.Last().IsSelected;

        // Raised so that bindings on the collection read it again after the items' selection
        // changed.
        RaisePropertyChanged(() => GoStopReasonItems);
        IsNextButtonDisabled = false;
    }

    private GoStopProvidedReason CreateGoStopReasonItem()
    {
        var goQuitProvidedReason = new GoStopProvidedReason();
        // When nothing is selected, the returned object keeps its default values.
        foreach (var goQuitReasonItem in GoStopReasonItems)
        {
            if (goQuitReasonItem.IsSelected)
            {
                goQuitProvidedReason.ReasonIndex = goQuitReasonItem.Index;
                // The explanation is kept only for the last reason. For indexes 0 to 2 it is set
                // to null, even if text was typed.
                goQuitProvidedReason.OtherReasonExplanation = goQuitReasonItem.Index == GoStopReasonItems.Last().Index
                    ? OtherReasonExplanationText
                    : null;
                break;
            }
        }

        return goQuitProvidedReason;
    }

    public override string GetAnalyticsComponentName()
    {
        // Uses the stop modal's analytics name instead of a name of its own.
        return SettingsGoStopModalViewModel.AnalyticsComponentName;
    }
}
