/*
 * View model for the first page of a multi-page schedule export modal, where the user picks a
 * start week and a number of weeks. Initialize asks the shifts service how many weeks may be
 * exported and builds one period per start-week offset plus a matching list of week counts. The
 * two selection setters copy the chosen week count onto the selected period and both recompute
 * whether Next is disabled. Next stores the selected period through the temporary data service and
 * then advances the modal, and the selections survive page recreation through the bundle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Modals;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Core.Code.Schedule.Common.ShiftsService;
using MeltaVo.Core.Services;
using MileFen.Core.Resources.ColorSets;

namespace MeltaVo.Core.Code.Schedule.ScheduleExport;

public class ScheduleExportStepOneModalSubViewModal : BaseMultiPageModalSubViewModel
{
    public static string AnalyticsComponentName = ScreenAnalytics.ScheduleExportStepOne;
        
    public string TitleText => TextService.Format(Messages.Messages.schedule_export_modal_title, TextType.Title);
        
    public string ButtonNextText => TextService.Format(Messages.Messages.schedule_export_modal_button_next_action, TextType.Action);

    public string StartWeekHintText => TextService.Format(Messages.Messages.schedule_export_modal_hint_startweek, TextType.Title);

    public string StartWeekTitleText => TextService.Format(Messages.Messages.schedule_export_modal_startweek, TextType.Title);
    
    public string AmountOfWeeksHintText => TextService.Format(Messages.Messages.schedule_export_modal_numberofweeks, TextType.Title);

    public string ImageResourceClose => "basic_close";

    private readonly IShiftsService _shiftsService;
    private readonly ITemporaryDataService _temporaryDataService;

    /// <summary>
    /// Starts disabled because no period or week count is selected yet.
    /// </summary>
    private bool _isNextButtonDisabled = true;
    public bool IsNextButtonDisabled
    {
        get => _isNextButtonDisabled;
        set
        {
            _isNextButtonDisabled = value;
            RaisePropertyChanged(() => IsNextButtonDisabled);
        }
    }
    
    private MvxObservableCollection<ExportPeriod> _exportPeriods = new ();
    public MvxObservableCollection<ExportPeriod> ExportPeriods
    {
        get => _exportPeriods;
        set
        {
            _exportPeriods = value;
            RaisePropertyChanged(() => ExportPeriods);
        }
    }
    
    private List<int> _numberOfWeeksList = new();
    public List<int> NumberOfWeeksList
    {
        get => _numberOfWeeksList;
        set
        {
            _numberOfWeeksList = value;
            RaisePropertyChanged(() => NumberOfWeeksList);
        }
    }
    
    private ExportPeriod _selectedExportPeriod;
    public ExportPeriod SelectedExportPeriod
    {
        get => _selectedExportPeriod;
        set
        {
            _selectedExportPeriod = value;
            // Copies an already chosen week count onto the newly selected period, so that period
            // carries both choices. For example, picking 3 weeks first and then the period with
            // StartWeek 1 sets that period's NumberOfWeeks to 3. This changes the period object
            // held in ExportPeriods.
            if (value != null && SelectedNumberOfWeeks.HasValue)
            {
                _selectedExportPeriod.NumberOfWeeks = SelectedNumberOfWeeks.Value;
            }

            UpdateNextButtonState();
            
            RaisePropertyChanged(() => SelectedExportPeriod);
            // Both properties are announced because setting either one can change the period's
            // week count.
            RaisePropertyChanged(() => SelectedNumberOfWeeks);
        }
        
    }
    
    private int? _selectedNumberOfWeeks;
    public int? SelectedNumberOfWeeks
    {
        get => _selectedNumberOfWeeks;
        set
        {
            _selectedNumberOfWeeks = value;
            // Mirrors the period setter: choosing a count after a period writes the count into
            // that same period object.
            if (SelectedExportPeriod is not null && value.HasValue)
            {
                _selectedExportPeriod.NumberOfWeeks = value.Value;
            }

            UpdateNextButtonState();
            
            RaisePropertyChanged(() => SelectedNumberOfWeeks);
            RaisePropertyChanged(() => SelectedExportPeriod);
        }
        
    }
        
    public Color HeaderTitleTextColor => ColorSets.BrandColor; 

    public Color HeaderButtonTintColor => new OpcoOverrideColor(ColorSets.BrandColor, RalrenorColors.BrandPrimary1,
        ColorSets.BrandColor);
    
    /// <summary>
    /// The getter creates a new command on every read.
    /// </summary>
    public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(ExecuteNextCommand);
    
    public ScheduleExportStepOneModalSubViewModal(
        IShiftsService shiftsService, 
        ITemporaryDataService temporaryDataService) : base()
    {
        _shiftsService = shiftsService;
        _temporaryDataService = temporaryDataService;
    }
    
    public override string GetAnalyticsComponentName() => AnalyticsComponentName;
    
    public override async Task Initialize()
    {
        // The periods are built only while the collection is empty, so a repeated Initialize or
        // one after a bundle reload keeps the existing entries.
        if (ExportPeriods?.Count == 0)
        {
            var maxWeeks = await _shiftsService.GetExportNumberOfWeeksAllowed();
            var periods = new List<ExportPeriod>(maxWeeks);
            var idx = 0;
            // StartWeek is zero-based and the week counts are one-based because of the
            // pre-increment. With maxWeeks of 3 this gives periods with StartWeek 0, 1 and 2 and
            // counts 1, 2 and 3. With 0, both lists stay empty and Next stays disabled.
            while(idx < maxWeeks)
            {
                periods.Add(new ExportPeriod
                {
                    StartWeek = idx
                });
                NumberOfWeeksList.Add(++idx);
            }
                
            // The collection is replaced in one step, so bindings get a single change notification
            // rather than one per added period.
            ExportPeriods = new MvxObservableCollection<ExportPeriod>(periods);
        }
    }
    
    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);
        
        // Saves every selection and list under its property name so that ReloadFromBundle can read
        // it back with the same key.
        SaveStateToBundle(bundle, nameof(SelectedExportPeriod), SelectedExportPeriod);
        SaveStateToBundle(bundle, nameof(ExportPeriods), ExportPeriods);
        SaveStateToBundle(bundle, nameof(IsNextButtonDisabled), IsNextButtonDisabled);
        SaveStateToBundle(bundle, nameof(NumberOfWeeksList), NumberOfWeeksList);
        SaveStateToBundle(bundle, nameof(SelectedNumberOfWeeks), SelectedNumberOfWeeks);
    }

    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);
        
        // The selections are assigned through their setters, which re-run UpdateNextButtonState.
        // Because the week count is restored last, the button state is recomputed from both
        // restored selections after the saved flag has been applied.
        SelectedExportPeriod = this.ReloadFromBundle(state, nameof(SelectedExportPeriod), SelectedExportPeriod);
        IsNextButtonDisabled = this.ReloadFromBundle(state, nameof(IsNextButtonDisabled), IsNextButtonDisabled);
        SelectedNumberOfWeeks = this.ReloadFromBundle(state, nameof(SelectedNumberOfWeeks), SelectedNumberOfWeeks);
        
        this.ReloadFromBundle(state, nameof(ExportPeriods), ExportPeriods);
        this.ReloadFromBundle(state, nameof(NumberOfWeeksList), NumberOfWeeksList);
    }

    private async Task ExecuteNextCommand()
    {
        // Without a selected period there is nothing to store, so the modal does not advance.
        if (SelectedExportPeriod == null)
        {
            return;
        }
        
        // The period is stored under this key for later export steps. It also carries the chosen
        // number of weeks that the setters copied into it.
        await _temporaryDataService?.StoreSelection("StorageKeyChosenExportPeriod",
            SelectedExportPeriod);
        await PublishNextStep();
    }
    
    private void UpdateNextButtonState()
    {
        // Next is enabled only when both a period and a week count are chosen. For example, a
        // period alone leaves Next disabled.
        IsNextButtonDisabled = SelectedExportPeriod is null || SelectedNumberOfWeeks is null; 
    }
}
