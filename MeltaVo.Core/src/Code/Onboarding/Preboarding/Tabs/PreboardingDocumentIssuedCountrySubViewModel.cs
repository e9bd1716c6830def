/*
 * Lets the user choose the country that issued their identity document from a supported list, then
 * submits that choice. On each tab appearance (except the one right after a bundle restore), it
 * updates the button state and reads any selection stored in temporary storage by the country
 * search page. If there is no stored selection and no list yet, it fetches the list. Setting
 * CountryValue resolves the selected country by a case-insensitive name match and re-evaluates the
 * button. Submitting sends the country to the onboarding service; success publishes a NextStep tab
 * message, and failures are passed to the error-handling service on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Colors;
using MileFen.Core.Common.Models;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.CountrySearch;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Preboarding.Tabs
{
    public class PreboardingDocumentIssuedCountrySubViewModel : BaseTabViewModel
    {
        public static string AnalyticsComponentName = ScreenAnalytics.PreBoardingDocumentissuedCountry;

        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Null until the supported-countries fetch succeeds or a bundle restore supplies it; it is
        /// passed as-is, null included, to the search page.
        /// </summary>
        private List<AdminCountry>? _allowedCountries;
        /// <summary>
        /// Null makes the submit command return without doing anything.
        /// </summary>
        private AdminCountry? _selectedCountry;
        /// <summary>
        /// Set only when a restore brought back both the list and a non-empty country text; the
        /// next TabAppeared clears it and skips its refresh once.
        /// </summary>
        private bool _restored;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        public string ImageResourceCountry => "basic_web";
        public string ImageResourceMissingCountry => "basic_help";

        public Color ImageButtonColor => ColorSets.BrandColor;
        public Color NavigationalListItemLeftImageTintColor => ColorSets.BrandColor;
        public Color NavigationalListItemTextTintColor => new OpcoOverrideColor(SolneriaColors.BrandPrimary, RalrenorColors.UIGrey60, ColorSets.BrandColor);
        public Color NavigationalListItemRightImageTintColor => new OpcoOverrideColor(SolneriaColors.UIGrey20, RalrenorColors.UIGrey50, ColorSets.BrandColor);

        public string FirstBodyText => TextService.Format(Messages.Messages.preboarding_documentissuedcountry_first_bodytext_body, Code.Common.Services.Text.TextType.Body);
        public string SecondBodyText => TextService.Format(Messages.Messages.preboarding_documentissuedcountry_second_bodytext_body, Code.Common.Services.Text.TextType.Body);
        public string CountryHintText => TextService.Format(Messages.Messages.preboarding_documentissuedcountry_country_hint_label, Code.Common.Services.Text.TextType.Label);
        public string CountryMissingText => TextService.Format(Messages.Messages.preboarding_documentissuedcountry_country_missing_action, Code.Common.Services.Text.TextType.Action);
        public string ButtonText => TextService.Format(Messages.Messages.preboarding_documentissuedcountry_next_button_action, Code.Common.Services.Text.TextType.Action);

        /// <summary>
        /// Wraps the running fetch or submit so the view can bind to its progress; each new
        /// operation replaces it.
        /// </summary>
        private MvxNotifyTask? _loaderTask;
        public MvxNotifyTask? LoaderTask
        {
            get => _loaderTask;
            set => SetProperty(ref _loaderTask, value);
        }
        
        private string _countryValue = null!;
        public string CountryValue
        {
            get => _countryValue;
            // The selection is always recomputed from the text. For example, "germany" matches an
            // entry named "Germany". An empty value or an unloaded list clears the selection. A
            // name with no match also leaves it null, but the button is still enabled and the
            // submit command then returns early.
            set
            {
                SetProperty(ref _countryValue, value);
                if (_allowedCountries != null && !string.IsNullOrEmpty(CountryValue))
                {
                    _selectedCountry = _allowedCountries.FirstOrDefault(p =>
                        string.Equals(p.Name, CountryValue, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    _selectedCountry = null;
                }
                UpdateButtonDisabledState();
            }
        }

        private InputFieldContentState _contentStateCountry = InputFieldContentState.Normal;

        public InputFieldContentState ContentStateCountry
        {
            get => _contentStateCountry;
            set
            {
                SetProperty(ref _contentStateCountry, value);
            }
        }

        /// <summary>
        /// Starts true, so the button stays disabled until a country text is set.
        /// </summary>
        private bool _isButtonDisabled = true;

        public bool IsButtonDisabled
        {
            get => _isButtonDisabled;
            set
            {
                // Unlike SetProperty, this raises the change notification even when the value is
                // unchanged.
                _isButtonDisabled = value;
                RaisePropertyChanged(nameof(IsButtonDisabled));
            }
        }

        public IMvxAsyncCommand OpenCountrySearchPageCommand => new MvxAsyncCommand(ExecuteOpenCountrySearchPageCommandAsync);
        public IMvxAsyncCommand CountryMissingClickCommand => new MvxAsyncCommand(ExecuteCountryMissingClickCommandAsync);

        /// <summary>
        /// Returning LoaderTask.Task makes the command's execution last until the submit has
        /// finished.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(() =>
        {
            CreateLoaderTask(ExecuteButtonClickedCommandAsync());
            return LoaderTask.Task;
        });

        public PreboardingDocumentIssuedCountrySubViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService,
            IServiceErrorHandlingService serviceErrorHandlingService, ITemporaryDataService temporaryDataService,
            IDialogService dialogService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _temporaryDataService = temporaryDataService;
            _dialogService = dialogService;
        }

        /// <summary>
        /// async void, so the caller does not wait for the storage read or the fetch.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();
            // After a restore, the bundle already supplied the list and the text, so the storage
            // read and fetch are skipped this one time.
            if (_restored)
            {
                _restored = false;
                return;
            }
            UpdateButtonDisabledState();
            var hasFilter = await LoadCountrySearchFilter();
            // A stored search result skips the fetch even when the list is still null. In that
            // case, setting CountryValue inside LoadCountrySearchFilter clears the selection
            // again.
            if (!hasFilter && _allowedCountries == null)
            {
                CreateLoaderTask(_onboardingService.GetSupportedIdentityDocumentCountriesAsync(OnGetSupportedIdentityDocumentCountriesSuccess, OnGetSupportedIdentityDocumentCountriesFailure));
                // LoaderTask is assigned just above, so it is not null here.
                await LoaderTask.Task;
            }
        }

        /// <summary>
        /// The selected country itself is not saved; it is rebuilt from CountryValue on reload.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(_allowedCountries), _allowedCountries);
            SaveStateToBundle(bundle, nameof(CountryValue), CountryValue);
        }
        
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // The list is restored before CountryValue, so the setter can resolve the selection
            // against the restored list.
            _allowedCountries = ReloadFromBundle(state, nameof(_allowedCountries), _allowedCountries);
            CountryValue = ReloadFromBundle(state, nameof(CountryValue), CountryValue);
            if (_allowedCountries != null && !string.IsNullOrEmpty(CountryValue))
            {
                _restored = true;
            }
        }
        
        private Task ExecuteOpenCountrySearchPageCommandAsync()
        {
            // Passes the current selection and list. LoadCountrySearchFilter reads a
            // CountrySearchNavigationParameter back from temporary storage on the next appearance.
            return NavigationService.Navigate<CountrySearchViewModel, CountrySearchNavigationParameter>(
                new CountrySearchNavigationParameter
                {
                    SelectedCountry = _selectedCountry,
                    AllowedCountries = _allowedCountries,
                    SearchScenario = CountrySearchScenario.DocumentIssuedCountry
                });
        }

        private async Task ExecuteCountryMissingClickCommandAsync()
        {
            // The positive button leads to the offline appointment flow; the negative button only
            // closes the dialog.
            await _dialogService.ShowDoubleButtonDialog(
                new DialogSettings
                {
                    TitleText = TextService.Format(Messages.Messages.preboarding_documentissuedcountry_dialog_country_missing_title, Code.Common.Services.Text.TextType.Title),
                    BodyText = TextService.Format(Messages.Messages.preboarding_documentissuedcountry_dialog_country_missing_body, Code.Common.Services.Text.TextType.Body),
                    PositiveButtonText = TextService.Format(Messages.Messages.preboarding_documentissuedcountry_dialog_country_missing_positive_button_action, Code.Common.Services.Text.TextType.Action),
                    NegativeButtonText = TextService.Format(Messages.Messages.preboarding_documentissuedcountry_dialog_country_missing_negative_button_action, Code.Common.Services.Text.TextType.Action)
                }, OnDialogPositiveButtonClicked, OnDialogNegativeButtonClicked);
        }

        /// <summary>
        /// The dialog's checkbox value is ignored.
        /// </summary>
        private async Task OnDialogPositiveButtonClicked(bool isChecked)
        {
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
        }

        private Task OnDialogNegativeButtonClicked(bool isChecked)
        {
            return Task.CompletedTask;
        }
        
        private async Task ExecuteButtonClickedCommandAsync()
        {
            // Covers both an empty text and a text that matched no allowed country.
            if (_selectedCountry == null)
            {
                return;
            }
            // Step "1.4" records the chosen country's name as the user-input value.
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "1.4", AnalyticsEvents.value_step_flow_name_preboarding, _selectedCountry.Name);
            await _onboardingService.SelectIdentityDocumentCountryAsync(_selectedCountry, OnSelectIdentityDocumentCountrySuccess,OnSelectIdentityDocumentCountryFailure);
        }

        private void UpdateButtonDisabledState()
        {
            // Enablement depends only on the text being non-empty, not on whether it matched a
            // country.
            IsButtonDisabled = string.IsNullOrEmpty(CountryValue);
        }

        private Task OnGetSupportedIdentityDocumentCountriesSuccess(List<AdminCountry> result)
        {
            // Only stores the list; the current text is not re-matched against it until
            // CountryValue is set again.
            _allowedCountries = result;
            return Task.CompletedTask;
        }

        private async Task OnGetSupportedIdentityDocumentCountriesFailure(ServiceStatus serviceStatus)
        {
            // Error handling is marshalled to the main thread, and the operation name is passed as
            // a label.
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "GetSupportedIdentityDocumentCountriesAsync");
            });
        }

        private Task OnSelectIdentityDocumentCountrySuccess(SelectIdentityDocumentResult result)
        {
            // The returned result is not used; success only advances to the next tab.
            _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this) { NavigationType = OnlineOnboardingTabNavigationType.NextStep });
            return Task.CompletedTask;
        }

        private async Task OnSelectIdentityDocumentCountryFailure(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, "SelectIdentityDocumentCountryAsync");
            });

        }
        
        private Task<bool> LoadCountrySearchFilter()
        {
            // Task.Run executes this body on a thread-pool thread, so the CountryValue change
            // notifications below are raised from there.
            return Task.Run(async () =>
            {
                var result = await _temporaryDataService.LoadSelection<CountrySearchNavigationParameter>("StorageKeyCountrySearch");
                if (result != null)
                {
                    // Changes state only when the country codes differ. For example, a current
                    // "DE" and a stored "FR" switch the selection, while equal codes, including
                    // both null, leave it as it is.
                    if (_selectedCountry?.Code != result.SelectedCountry?.Code)
                    {
                        _selectedCountry = result.SelectedCountry;
                        // Setting CountryValue reruns the name lookup, so the final selection is
                        // the matching list entry rather than the stored object, or null when the
                        // list isn't loaded.
                        CountryValue = _selectedCountry?.Name;
                    }
                    // Returns true whenever a stored result exists, even if it changed nothing;
                    // this is what suppresses the fetch in TabAppeared.
                    return true;
                }
                return false;
            });
        }
        
        private void CreateLoaderTask(Task asyncTask)
        {
            // The task passed in is already running; the wrapper only awaits it, and assigning
            // LoaderTask notifies the view.
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await asyncTask;
            });
        }
    }
}
