/*
 * A modal country picker that filters a list of allowed countries, passed in a navigation
 * parameter, as the user types, and returns the chosen country through temporary storage. Each
 * assignment to the input runs the filter, which replaces the suggestion list and sets the input's
 * error state; that state in turn toggles the "country missing" item, and then the field icon and
 * suggestion-title visibility are recomputed. Prepare stores the parameter and seeds the defaults,
 * and Initialize then fills the input from any preselected country. The bundle methods save and
 * restore the parameter, suggestions and input. Picking or confirming a country writes the
 * parameter under a fixed key before the modal closes, and the country-missing dialog can move the
 * user to the offline flow.
 */
namespace MeltaVo.Core.Code.Onboarding.Common.CountrySearch
{
    using MvvmCross.ViewModels;
    using MvvmCross.Commands;
    using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
    using MeltaVo.Core.Services;
    using MeltaVo.Core.Code.Common;
    using System.Collections.Generic;
    using MeltaVo.Core.Code.Common.Services.Toast;
    using MeltaVo.Core.Code.Onboarding.Online.Common;
    using MileFen.Core.Enums;
    using MeltaVo.Core.Code.Common.Services.Text;
    using MileFen.Core.Services.Dialogs;
    using MeltaVo.Core.Code.Onboarding.Preboarding;
    using MileFen.Core.Resources.ColorSets;
    using static MileFen.Core.Resources.OpcoColors;
    using MileFen.Core.Utils;
    using System.Threading.Tasks;
    using System;
    using System.Linq;
    using MeltaVo.Core.Utils;
    using System.Drawing;
    using MileFen.Core.Common.Models;
    using MeltaVo.Core.Extensions;
    using OpcoColors = MileFen.Core.Resources.OpcoColors;

    /// <summary>
    /// Implements the parameterised MvvmCross view model, so the framework calls Prepare with the
    /// parameter before Initialize runs.
    /// </summary>
    [Modal]
    public class OnboardingCountrySearchViewModel : BaseViewModel, IMvxViewModel<OnboardingCountrySearchNavigationParameter>
    {
        #region AnalyticsConstants
        /// <summary>
        /// Returned by GetAnalyticsComponentName and passed along with the general error toast.
        /// </summary>
        public const string AnalyticsComponentName = "onboardingcountrysearch";

        private const string _analyticsInvalidCountry = "onboardingcountrysearch.invalid.country";
        private const string _analyticsKeyDialogPositiveButton = "onboardingcountrysearch.dialog.countrymissing.positive";
        private const string _analyticsKeyDialogNegativeButton = "onboardingcountrysearch.dialog.countrymissing.negative";
        #endregion

        #region StorageKeys

        /// <summary>
        /// Key under which the whole navigation parameter, with its SelectedCountry, is stored just
        /// before the page closes.
        /// </summary>
        public const string StorageKeyCountrySearch = "StorageKeyCountrySearch";
        #endregion

        /// <summary>
        /// These services are set once in the constructor and never replaced.
        /// </summary>
        private readonly IAppToastService _appToastService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Null until Prepare; Initialize replaces a missing one with an empty parameter, and a
        /// bundle restore can overwrite it.
        /// </summary>
        private OnboardingCountrySearchNavigationParameter _navigationParameter;
        private string _imageResourceLocation;
        /// <summary>
        /// Backing field; writing it directly would skip the search, icon and title updates that
        /// the property setter runs.
        /// </summary>
        private string _locationUserInput;

        /// <summary>
        /// Builds a fresh list with fresh text lookups on each read, so the defaults follow the
        /// current language and are never shared between collections.
        /// </summary>
        private MvxObservableCollection<CountrySuggestion> DefaultLocationSuggestions
        {
            get
            {
                var locationSuggestions = new MvxObservableCollection<CountrySuggestion>();

                // The order of these adds is the order in which the defaults are listed.
                locationSuggestions.Add(new CountrySuggestion(TextService.Get("onboarding.countrysearch.countrysuggestion.dutch.label", TextType.Default)));
                locationSuggestions.Add(new CountrySuggestion(TextService.Get("onboarding.countrysearch.countrysuggestion.germany.label", TextType.Default)));
                locationSuggestions.Add(new CountrySuggestion(TextService.Get("onboarding.countrysearch.countrysuggestion.belgium.label", TextType.Default)));
                locationSuggestions.Add(new CountrySuggestion(TextService.Get("onboarding.countrysearch.countrysuggestion.poland.label", TextType.Default)));

                return locationSuggestions;
            }
        }

        /// <summary>
        /// Each text below is looked up again on every read, so it follows the current language.
        /// </summary>
        public string GeneralErrorText => TextService.Get("service.generalerror.label", TextType.Label);

        public string ScreenTitle => TextService.Get("onboarding.countrysearch.header.title", TextType.Title);

        public string InvalidLocationText => TextService.Get("onboarding.countrysearch.inputfield.error.label", TextType.Label);

        public string CountrySuggestionText => TextService.Get("onboarding.countrysearch.countrysuggestion.title", TextType.Label);

        public string CountryMissingText => TextService.Get("onboarding.countrysearch.country.notfound.action", TextType.Action);

        public string ImageResourceClose => "basic_close";

        public string ImageResourceMissingCountry => "basic_help";

        public Color NavigationalListItemLeftImageTintColor => ColorSets.BrandColor;

        /// <summary>
        /// Opco.Switch gets one value per named brand, with the brand color passed as the fallback
        /// for any other.
        /// </summary>
        public Color NavigationalListItemTextTintColor => Opco.Switch(solneriaValue: OpcoColors.SolneriaColors.BrandPrimary, ralrenorValue: OpcoColors.RalrenorColors.UIGrey60, otherValue: ColorSets.BrandColor);

        public Color NavigationalListItemRightImageTintColor => Opco.Switch(solneriaValue: OpcoColors.SolneriaColors.UIGrey20, ralrenorValue: OpcoColors.RalrenorColors.UIGrey50, otherValue: ColorSets.BrandColor);

        /// <summary>
        /// One instance for the page's whole life; every update goes through ReplaceWith, so
        /// bindings keep observing the same collection.
        /// </summary>
        public MvxObservableCollection<CountrySuggestion> LocationSuggestions { get; } = new MvxObservableCollection<CountrySuggestion>();

        /// <summary>
        /// Written only by UpdateLocationImage after each input change.
        /// </summary>
        public string ImageResourceLocation
        {
            get => _imageResourceLocation;
            set => SetProperty(ref _imageResourceLocation, value);
        }

        public Color LocationImageColor => ColorSets.BrandColor;

        public Color CountrySuggestionTextColor => ColorSets.BrandColor;

        public string LocationUserInput
        {
            get
            {
                return _locationUserInput;
            }
            set
            {
                // Order matters: filtering runs first and may set the error state, which then
                // drives the country-missing item, before the icon and suggestion title update.
                _locationUserInput = value;
                RaisePropertyChanged(() => LocationUserInput);
                // Runs synchronously despite the name.
                SearchLocationsAsync();
                UpdateLocationImage();
                UpdateCountrySuggesionTextVisibility();
            }
        }

        /// <summary>
        /// An Error value both stops StoreLocationAndClosePageAsync from closing and can show the
        /// country-missing item.
        /// </summary>
        private InputFieldContentState _contentStateInputFieldLocation = InputFieldContentState.Default;

        public InputFieldContentState ContentStateInputFieldLocation
        {
            get
            {
                return _contentStateInputFieldLocation;
            }
            set
            {
                // No equality check: the change is raised and the country-missing visibility is
                // recomputed even when the value stays the same.
                _contentStateInputFieldLocation = value;
                RaisePropertyChanged(() => ContentStateInputFieldLocation);

                UpdateCountryMissingNavigationalListItemVisibility();
            }
        }

        private bool _navigationalListItemCountryMissingVisible;

        public bool NavigationalListItemCountryMissingVisible
        {
            get => _navigationalListItemCountryMissingVisible;
            set => SetProperty(ref _navigationalListItemCountryMissingVisible, value);
        }

        /// <summary>
        /// Starts true, but the first input assignment in Initialize recomputes it; a null input
        /// sets it to false.
        /// </summary>
        private bool _countrySuggestionVisible = true;

        public bool CountrySuggestionVisible
        {
            get => _countrySuggestionVisible;
            set => SetProperty(ref _countrySuggestionVisible, value);
        }

        public IMvxAsyncCommand LocationInputFieldImageButtonClickCommand => MvxUtils.CreateAsyncCommand(ExecuteLocationInputFieldImageButtonClickCommandAsync);

        /// <summary>
        /// These command properties build a new command instance on every read.
        /// </summary>
        public IMvxAsyncCommand LocationInputFieldKeyboardReturnButtonClickCommand => new MvxAsyncCommand(execute: ExecuteLocationInputFieldKeyboardReturnButtonClickCommandAsync);

        /// <summary>
        /// The parameter is the tapped suggestion's name, which becomes the input.
        /// </summary>
        public IMvxAsyncCommand<string> LocationSuggestionClickCommand => new MvxAsyncCommand<string>(execute: ExecuteLocationSuggestionClickCommandAsync);

        public IMvxAsyncCommand CountryMissingClickCommand => new MvxAsyncCommand(execute: ExecuteCountryMissingClickCommandAsync);

        public OnboardingCountrySearchViewModel(IAppToastService appToastService, ITemporaryDataService temporaryDataService,
            IDialogService dialogService)
        {
            _appToastService = appToastService;
            _temporaryDataService = temporaryDataService;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Seeds the defaults here so the list is filled before Initialize sets the input.
        /// </summary>
        public void Prepare(OnboardingCountrySearchNavigationParameter parameter)
        {
            _navigationParameter = parameter;

            // ReplaceWith swaps the contents of the existing collection rather than the instance
            // that bindings hold.
            LocationSuggestions.ReplaceWith(DefaultLocationSuggestions);
        }

        public async override Task Initialize()
        {
            await base.Initialize();

            // Without a parameter, AllowedCountries stays null, so no typed country is found.
            if (_navigationParameter == null)
            {
                _navigationParameter = new OnboardingCountrySearchNavigationParameter();
            }

            // Setting the input triggers a search, so a preselected country opens with matching
            // suggestions.
            LocationUserInput = _navigationParameter.SelectedCountry?.Name;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // ToList copies the current items, so the bundle gets a plain list and not the
            // observable collection.
            SaveStateToBundle(bundle, nameof(LocationSuggestions), LocationSuggestions.ToList());
            SaveStateToBundle(bundle, nameof(_navigationParameter), _navigationParameter);
            SaveStateToBundle(bundle, nameof(LocationUserInput), LocationUserInput);
        }


        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            _navigationParameter = ReloadFromBundle(state, nameof(_navigationParameter), _navigationParameter);

            var locationSuggestions = new List<CountrySuggestion>();
            // Loads into the local list; if nothing comes back it stays empty and the defaults are
            // used.
            ReloadFromBundle(state, nameof(LocationSuggestions), locationSuggestions);

            // An empty restored list is treated like a missing one, so a restore never leaves the
            // page with no suggestions before the input is set.
            if (locationSuggestions?.Count > 0)
            {
                LocationSuggestions.ReplaceWith(locationSuggestions);
            }
            else
            {
                LocationSuggestions.ReplaceWith(DefaultLocationSuggestions);
            }

            // Restored last so the search it triggers runs against the restored parameter and
            // suggestions.
            LocationUserInput = ReloadFromBundle(state, nameof(LocationUserInput), LocationUserInput);
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Called on keyboard return with non-empty input. Example: input "germany" with an allowed
        /// "Germany" passes the lowercased comparison, and StoreLocationAndClosePageAsync then
        /// finds the same entry again with its ignore-case lookup.
        /// </summary>
        public async Task UseCurrentUserInputIfValidAsync()
        {
            try
            {
                // Case-insensitive exact name match; any failure, such as a null list, lands in
                // the catch and shows the general error toast.
                if (_navigationParameter.AllowedCountries.Any(p => p.Name.ToLower() == LocationUserInput.ToLower()))
                {
                    await StoreLocationAndClosePageAsync();
                }
                else
                {
                    // Setting Error also shows the country-missing item, except in the personal
                    // address scenario.
                    AnalyticsService.Send(_analyticsInvalidCountry, null);
                    ContentStateInputFieldLocation = InputFieldContentState.Error;
                }
            }
            catch
            {
                await _appToastService.ShowToast(GeneralErrorText, AnalyticsComponentName, ToastState.Error);
            }
        }

        /// <summary>
        /// Clearing goes through the setter, so the defaults come back, any error is dropped and
        /// the icon switches back.
        /// </summary>
        private void ExecuteLocationInputFieldImageButtonClickCommandAsync()
        {
            LocationUserInput = string.Empty;
        }

        private async Task ExecuteLocationInputFieldKeyboardReturnButtonClickCommandAsync()
        {
            if (!string.IsNullOrEmpty(LocationUserInput))
            {
                await UseCurrentUserInputIfValidAsync();
            }
            else
            {
                // An empty input closes the page with SelectedCountry set to null, which lets the
                // user clear a choice.
                await StoreLocationAndClosePageAsync();
            }
        }

        /// <summary>
        /// The setter runs the search first. A name that no allowed country contains, for example a
        /// default label missing from AllowedCountries, puts the field in Error, and then the page
        /// does not close.
        /// </summary>
        private async Task ExecuteLocationSuggestionClickCommandAsync(string clickLocationName)
        {
            LocationUserInput = clickLocationName;
            await StoreLocationAndClosePageAsync();
        }

        private async Task StoreLocationAndClosePageAsync()
        {
            // An input already in error never closes the page; the user must change it first.
            if (ContentStateInputFieldLocation != InputFieldContentState.Error)
            {
                // A name that matches no allowed country, including an empty or null input, leaves
                // SelectedCountry null.
                _navigationParameter.SelectedCountry = _navigationParameter.AllowedCountries
                   ?.FirstOrDefault(p => string.Equals(p.Name, LocationUserInput, StringComparison.OrdinalIgnoreCase));

                // Storage comes before closing so the caller can read the selection when the page
                // returns.
                await _temporaryDataService?.StoreSelection(StorageKeyCountrySearch, _navigationParameter);

                // Close is called without a result; the selection reaches the caller only through
                // the data stored above.
                await NavigationService.Close(this);
            }
        }

        private async Task ExecuteCountryMissingClickCommandAsync()
        {
            // Both callbacks receive a bool from the dialog, and neither of them uses it.
            await _dialogService.ShowDoubleButtonDialog(
                new DialogSettings
                {
                    TitleText = TextService.Get("onboarding.countrysearch.dialog.countrymissing.title", TextType.Title),
                    BodyText = TextService.Get("onboarding.countrysearch.dialog.countrymissing.body", TextType.Body),
                    PositiveButtonText = TextService.Get("onboarding.countrysearch.dialog.countrymissing.positive.action", TextType.Action),
                    NegativeButtonText = TextService.Get("onboarding.countrysearch.dialog.countrymissing.negative.action", TextType.Action)
                },
                OnDialogPositiveButtonClicked, OnDialogNegativeButtonClicked);
        }

        private async Task OnDialogPositiveButtonClicked(bool isChecked)
        {
            AnalyticsService.Send(_analyticsKeyDialogPositiveButton, null);
            // Leaves the search for the offline flow without first closing this modal.
            await NavigationService.Navigate<PreboardingOfflineViewModel, OnboardingOfflineProcessType>(OnboardingOfflineProcessType.OfflineProcess);
        }

        /// <summary>
        /// Only sends the analytics event; the search page and its input stay as they are.
        /// </summary>
        private Task OnDialogNegativeButtonClicked(bool isChecked)
        {
            AnalyticsService.Send(_analyticsKeyDialogNegativeButton, null);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called from the input setter on every change. Example: with allowed Germany, Netherlands
        /// and Poland, input "an" keeps all three, "x" brings back the defaults, and "xyz" empties
        /// the list and sets Error.
        /// </summary>
        private void SearchLocationsAsync()
        {
            // Searching starts at two characters, matching the rule that hides the suggestion
            // title below two.
            if (!string.IsNullOrEmpty(LocationUserInput) && LocationUserInput?.Length > 1)
            {
                // Substring match, so "land" lists every allowed name that contains it.
                var filteredCountries = _navigationParameter.AllowedCountries?.Where(p => p.Name.ToLower().Contains(LocationUserInput.ToLower()))
                    .ToList() ?? new List<AdminCountry>();

                // The list is replaced even when no country matches, so a miss shows an empty
                // list.
                LocationSuggestions.ReplaceWith(filteredCountries.Select(p => new CountrySuggestion(p.Name)));

                if (filteredCountries == null || filteredCountries.Count == 0)
                {
                    // With no substring hits an exact match is impossible too, so this always ends
                    // in Error; the invalid-country event is sent on each such keystroke.
                    ContentStateInputFieldLocation = (_navigationParameter.AllowedCountries?.Any(p => p.Name == LocationUserInput) == true)
                        ? InputFieldContentState.Default : InputFieldContentState.Error;

                    if (ContentStateInputFieldLocation == InputFieldContentState.Error)
                    {
                        AnalyticsService.Send(_analyticsInvalidCountry, null);
                    }
                }
                else
                {
                    // Any hit clears an earlier error, which also hides the country-missing item.
                    ContentStateInputFieldLocation = InputFieldContentState.Default;
                }
            }
            else
            {
                // Clearing or shortening the input drops an earlier error and brings back the
                // defaults.
                if (ContentStateInputFieldLocation == InputFieldContentState.Error)
                {
                    ContentStateInputFieldLocation = InputFieldContentState.Default;
                }
                LocationSuggestions.ReplaceWith(DefaultLocationSuggestions);
            }
        }

        private void UpdateLocationImage()
        {
            // Whitespace-only input counts as empty here and shows the web icon, even though the
            // search treats two spaces as a two-character query.
            ImageResourceLocation = (string.IsNullOrWhiteSpace(LocationUserInput)
                ? "basic_web"
                : "basic_close");
        }

        /// <summary>
        /// Example: input "N" gives true, so the title shows beside the defaults; "Ne" gives false
        /// while filtered results are listed.
        /// </summary>
        private void UpdateCountrySuggesionTextVisibility()
        {
            // Null input yields false, so the title is hidden when the input is null but shown for
            // an empty string.
            CountrySuggestionVisible = LocationUserInput?.Length < 2;
        }

        private void UpdateCountryMissingNavigationalListItemVisibility()
        {
            // In the personal address scenario the item stays hidden whatever the error state; a
            // null parameter falls through to the error rule.
            if (_navigationParameter?.SearchScenario == CountrySearchScenario.PersonalInformationAddress)
            {
                NavigationalListItemCountryMissingVisible = false;
            }
            else
            {
                NavigationalListItemCountryMissingVisible = ContentStateInputFieldLocation == InputFieldContentState.Error;
            }
        }
    }
}
