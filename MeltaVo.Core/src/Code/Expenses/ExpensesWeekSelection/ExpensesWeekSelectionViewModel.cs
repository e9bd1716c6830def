/*
 * Lets the user pick an expenses week from a list loaded through the service, then hands the
 * choice back to the previous screen through temporary storage. Prepare keeps the navigation
 * parameter, and Initialize restores any preselected week from its JSON before requesting the
 * weeks list with OnSuccess and OnError callbacks. Tapping a week enables the select button. The
 * select command serializes the week into the parameter, stores it under
 * StorageKeyExpensesWeekSelectionNavigationParameter and navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Core.Code.Expenses.Common.ExpensesService;
using MeltaVo.Core.Services;
using Xamarin.Essentials;

namespace MeltaVo.Core.Code.Expenses.ExpensesWeekSelection
{
    [AllowedUserRole(UserRole.TravelExpenses)]
    public class ExpensesWeekSelectionViewModel : BaseViewModel, IMvxViewModel<ExpensesWeekSelectionNavigationParameter>
    {
        private const string _analyticsWeekSelected = "expensesweekselection.week.selected";
        private const string _analyticsButtonCloseClicked = "expensesweekselection.button.close.click";

        public const string AnalyticsComponentName = "expensesweekselection";
        /// <summary>
        /// Storage key the previous screen reads to get the selected week back.
        /// </summary>
        public const string StorageKeyExpensesWeekSelectionNavigationParameter = "ExpensesWeekSelectionNavigationParameter";
        private readonly IExpensesService _expensesService;
        private readonly IAppToastService _appToastService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IMvxJsonConverter _mvxJsonConverter;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;

        /// <summary>
        /// May be null when nothing was passed; the select command creates one if needed and
        /// overwrites its JSON.
        /// </summary>
        private ExpensesWeekSelectionNavigationParameter _navigationParameter;

        public string ScreenTitle => TextService.Get("expenses.weekselection.title", TextType.Title);
        public string SelectWeekButtonText => TextService.Get("expenses.weekselection.button.action", TextType.Action);
        public string GeneralErrorText => TextService.Get("service.generalerror.label", TextType.Label);
        public string ImageResourceClose => "basic_close";

        private MvxObservableCollection<ExpensesWeek> _weeks = new MvxObservableCollection<ExpensesWeek>();

        public MvxObservableCollection<ExpensesWeek> Weeks
        {
            get
            {
                return _weeks;
            }
            set
            {
                _weeks = value;
                RaisePropertyChanged(() => Weeks);
            }
        }

        /// <summary>
        /// Starts disabled and is enabled only by tapping a week or by the preselected week turning
        /// up in the loaded list.
        /// </summary>
        private bool _isSelectWeekButtonDisabled = true;
        public bool IsSelectWeekButtonDisabled
        {
            get
            {
                return _isSelectWeekButtonDisabled;
            }
            set
            {
                _isSelectWeekButtonDisabled = value;
                RaisePropertyChanged(() => IsSelectWeekButtonDisabled);
            }
        }
        private bool _showBlockingLoader;
        public bool ShowBlockingLoader
        {
            get
            {
                return _showBlockingLoader;
            }
            set
            {
                _showBlockingLoader = value;
                RaisePropertyChanged(() => ShowBlockingLoader);
            }
        }

        ExpensesWeek _selectedWeek;

        public ExpensesWeek SelectedWeek
        {
            get
            {
                return _selectedWeek;
            }
            set
            {
                _selectedWeek = value;
                RaisePropertyChanged(() => SelectedWeek);
            }
        }

        /// <summary>
        /// Each property read creates a new command instance.
        /// </summary>
        public IMvxCommand<ExpensesWeek> WeekClickCommand => new MvxCommand<ExpensesWeek>(ExecuteWeekClickCommand);
        public IMvxAsyncCommand ClosePageCommand => new MvxAsyncCommand(ExecuteClosePageCommandCommandAsync);
        public IMvxAsyncCommand SelectWeekCommand => new MvxAsyncCommand(ExecuteSelectWeekCommand);
        
        public ExpensesWeekSelectionViewModel(IExpensesService expensesService,
            IAppToastService appToastService,
            ITemporaryDataService temporaryDataService,
            IMvxJsonConverter mvxJsonConverter,
            IServiceErrorHandlingService serviceErrorHandlingService)
        {
            _expensesService = expensesService;
            _appToastService = appToastService;
            _temporaryDataService = temporaryDataService;
            _mvxJsonConverter = mvxJsonConverter;
            _serviceErrorHandlingService = serviceErrorHandlingService;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public void Prepare(ExpensesWeekSelectionNavigationParameter parameter)
        {
            _navigationParameter = parameter;
        }

        /// <summary>
        /// The preselected week is restored before loading, so OnSuccess can match it against the
        /// fresh list.
        /// </summary>
        public override async Task Initialize()
        {
            if (_navigationParameter != null && !string.IsNullOrEmpty(_navigationParameter.ExpensesWeekAsJson))
            {
                SelectedWeek = _mvxJsonConverter.DeserializeObject<ExpensesWeek>(_navigationParameter.ExpensesWeekAsJson);
            }

            // The loader is cleared in both OnSuccess and OnError.
            ShowBlockingLoader = true;
            await _expensesService.GetWeeksAsync(OnSuccess, OnError);
        }

        Task ExecuteClosePageCommandCommandAsync()
        {
            AnalyticsService.Send(_analyticsButtonCloseClicked);
            return BackCommand.ExecuteAsync();
        }

        private void ExecuteWeekClickCommand(ExpensesWeek selectedWeek)
        {
            // Writes the backing field directly, so no SelectedWeek change notification is raised
            // for a tap.
            _selectedWeek = selectedWeek;
            IsSelectWeekButtonDisabled = false;
        }

        private async Task ExecuteSelectWeekCommand()
        {
            // Needs both a chosen week and an enabled button, so a double submit before a tap does
            // nothing.
            if (_selectedWeek == null || IsSelectWeekButtonDisabled)
            {
                return;
            }
            AnalyticsService.Send(_analyticsWeekSelected);
            if (_navigationParameter == null)
            {
                _navigationParameter = new ExpensesWeekSelectionNavigationParameter();
            }
            // Stored in the same JSON form that Initialize reads back through ExpensesWeekAsJson.
            _navigationParameter.ExpensesWeekAsJson = _mvxJsonConverter.SerializeObject(_selectedWeek);
            // The selection is saved before navigating back, so it is available when the previous
            // screen resumes.
            await _temporaryDataService?.StoreSelection(StorageKeyExpensesWeekSelectionNavigationParameter, _navigationParameter);
            await ExecuteBackCommand();
        }

        private async Task OnSuccess(List<ExpensesWeek> weeks)
        {
            ShowBlockingLoader = false;

            await InvokeOnMainThreadAsync(async () =>
            {
                // The whole collection is replaced on the main thread, raising a Weeks change.
                Weeks = new MvxObservableCollection<ExpensesWeek>(weeks);
                // An empty list is reported to the user as a general error toast.
                if (weeks?.Count == 0)
                {
                    await _appToastService.ShowToast(GeneralErrorText, AnalyticsComponentName, ToastState.Error);
                }
                else if (_selectedWeek != null)
                {
                    // Matched by ToString because the preselected week is a deserialized copy, not
                    // an instance from this list; a match only enables the button and SelectedWeek
                    // keeps the copy.
                    var selectedWeek = Weeks.FirstOrDefault(x => x.ToString().Equals(_selectedWeek.ToString()));
                    if (selectedWeek != null)
                    {
                        IsSelectWeekButtonDisabled = false;
                    }
                }
            });
        }

        /// <summary>
        /// Error display is left to the shared service error handler once the loader is hidden.
        /// </summary>
        private async Task OnError(ServiceStatus status)
        {
            ShowBlockingLoader = false;

            await _serviceErrorHandlingService.HandleErrorServiceResponse(status);
        }
    }
}
