/*
 * Runs a country search screen used during onboarding. Typed text filters the allowed countries
 * from the navigation parameter into a suggestion list. A confirmed country is written into that
 * parameter, the parameter is stored in the temporary data service under StorageKeyCountrySearch,
 * and the page closes. Prepare fills the suggestions from the allowed countries, or from a fixed
 * default list headed by a title entry, and Initialize then puts any preselected country into the
 * input. The input text, suggestion list and error state are shared by the setter, the search and
 * the store step, and the parameter and input survive through the state bundle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.CountrySearch
{
    public class PersonalInformationCountrySearchViewModel : BaseViewModel, IMvxViewModel<PersonalInformationCountrySearchNavigationParameter>
    {
        private const string _analyticsInvalidCountry = "personalinformationcountrysearch.invalid.country";

        public const string AnalyticsComponentName = "personalinformationcountrysearch";

        /// <summary>
        /// The key is the constant's own name, "StorageKeyCountrySearch", and whoever reads the
        /// stored selection must use the same key.
        /// </summary>
        public const string StorageKeyCountrySearch = nameof(StorageKeyCountrySearch);
        private readonly IAppToastService _appToastService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IMvxJsonConverter _mvxJsonConverter;

        /// <summary>
        /// Supplies the allowed countries and receives the selected one. It is set by Prepare,
        /// replaced with an empty instance in Initialize if null, and possibly replaced by
        /// ReloadFromBundle.
        /// </summary>
        private PersonalInformationCountrySearchNavigationParameter _navigationParameter;

        public string ScreenTitle => TextService.Get("onboarding.personalinformation.country.header.title", TextType.Title);

        public string GeneralErrorText => TextService.Get("service.generalerror.label", TextType.Label);

        public string LocationHintText => TextService.Get("personalinformationcountrysearch.locationsearch.location.hint.label", TextType.Label);

        public string InvalidLocationText => TextService.Get("onboarding.personalinformation.country.inputfield.error.label", TextType.Label);
        public string ImageResourceClose => "basic_close";
        public string ImageResourceLocation => "basic_close";

        public Color LocationImageColor => ColorSetsBrand.BrandSet1;

        private InputFieldContentState _contentStateInputFieldLocation;

        private string _locationUserInput;
        public string LocationUserInput
        {
            get
            {
                return _locationUserInput;
            }
            set
            {
                _locationUserInput = value;
                RaisePropertyChanged(() => LocationUserInput);

                // Every assignment reruns the search, including those from Initialize,
                // ReloadFromBundle, the clear button and suggestion clicks, so the suggestions and
                // error state always follow the current text.
                SearchLocationsAsync();
            }
        }

        public InputFieldContentState ContentStateInputFieldLocation
        {
            get
            {
                return _contentStateInputFieldLocation;
            }
            set
            {
                _contentStateInputFieldLocation = value;
                RaisePropertyChanged(() => ContentStateInputFieldLocation);
            }
        }

        public MvxObservableCollection<CountrySuggestion> LocationSuggestions { get; } = new MvxObservableCollection<CountrySuggestion>();

        /// <summary>
        /// Built fresh on each read: a localized title entry with its flag set to true, followed by
        /// four fixed country names with the flag set to false.
        /// </summary>
        private MvxObservableCollection<CountrySuggestion> DefaultLocationSuggestions
        {
            get
            {
                MvxObservableCollection<CountrySuggestion> countryList = new MvxObservableCollection<CountrySuggestion>();
                countryList.Add(new CountrySuggestion(TextService.Get("onboarding.personalinformation.countrysuggestion.title", TextType.Title), true));
                countryList.Add(new CountrySuggestion("Nederland", false));
                countryList.Add(new CountrySuggestion("Duitsland", false));
                countryList.Add(new CountrySuggestion("België", false));
                countryList.Add(new CountrySuggestion("Polen", false));
                return countryList;
            }
        }

        public IMvxCommand LocationInputFieldImageButtonClickCommand => new MvxCommand(ExecuteLocationInputFieldImageButtonClickCommandAsync);

        public IMvxAsyncCommand LocationInputFieldKeyboardReturnButtonClickCommand => new MvxAsyncCommand(ExecuteLocationInputFieldKeyboardReturnButtonClickCommandAsync);

        public IMvxAsyncCommand<string> LocationSuggestionClickCommand => new MvxAsyncCommand<string>(ExecuteLocationSuggestionClickCommandAsync);


        public PersonalInformationCountrySearchViewModel(IAppToastService appToastService, ITemporaryDataService temporaryDataService, IMvxJsonConverter mvxJsonConverter)
        {
            _appToastService = appToastService;
            _temporaryDataService = temporaryDataService;
            _mvxJsonConverter = mvxJsonConverter;
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the suggestions already exist when a
        /// preselected name is applied.
        /// </summary>
        public void Prepare(PersonalInformationCountrySearchNavigationParameter parameter)
        {
            _navigationParameter = parameter;

            // With a null parameter or null AllowedCountries, Select is never reached and
            // ReplaceWith gets an empty sequence; an empty result then falls back to the default suggestions.
            this.LocationSuggestions.ReplaceWith(parameter?.AllowedCountries?.Select(p => new CountrySuggestion(p.Name, false)) ?? Enumerable.Empty<CountrySuggestion>());
            if (this.LocationSuggestions.Count() == 0)
            {
                this.LocationSuggestions.ReplaceWith(DefaultLocationSuggestions);
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // After this step, later code can read and set members on the parameter without
            // checking the parameter itself for null.
            if (_navigationParameter == null)
            {
                _navigationParameter = new PersonalInformationCountrySearchNavigationParameter();
            }

            // Putting the preselected name into the input runs the search through the setter. A
            // name of two or more characters therefore narrows the suggestions to the allowed
            // countries that contain it.
            if (!string.IsNullOrEmpty(_navigationParameter?.SelectedCountry?.Name))
            {
                LocationUserInput = _navigationParameter.SelectedCountry?.Name;
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            if (bundle is null || _mvxJsonConverter is null)
            {
                return;
            }

            // The parameter is stored as JSON and the input as plain text, each under its member
            // name; ReloadFromBundle reads the same keys.
            bundle.Data[nameof(_navigationParameter)] = _mvxJsonConverter.SerializeObject(_navigationParameter);

            bundle.Data[nameof(LocationUserInput)] = LocationUserInput;
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            if (state is null || _mvxJsonConverter is null)
            {
                return;
            }

            var navigationParameter = state.Data[nameof(_navigationParameter)];
            // An empty stored value keeps the current parameter rather than replacing it.
            if (!string.IsNullOrEmpty(navigationParameter))
            {
                _navigationParameter = _mvxJsonConverter.DeserializeObject<PersonalInformationCountrySearchNavigationParameter>(navigationParameter);
            }

            // The input is restored after the parameter, so the search triggered by the setter
            // filters against the restored allowed countries.
            var locationUserInput = state.Data[nameof(LocationUserInput)];
            if (!string.IsNullOrEmpty(locationUserInput))
            {
                LocationUserInput = locationUserInput;
            }
        }

        #region Functions

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        ///<summary>
        /// Used when user presses return key or back arrow in the input fields
        /// The current value of location text field is interpreted.
        /// If valid. The ValidLocation is found and the view is closed
        /// If invalid. The input field will show error state
        ///</summary>
        public async Task UseCurrentUserInputIfValidAsync()
        {
            try
            {
                // This is a case-insensitive exact match: "polen" matches an allowed "Polen". If
                // the allowed list or the input is null, the resulting exception is caught below
                // and a general error toast is shown.
                if (_navigationParameter.AllowedCountries.Any(p => p.Name.ToLower() == LocationUserInput.ToLower()))
                {
                    await StoreLocationAndClosePageAsync();
                }
                else
                {
                    AnalyticsService.Send(_analyticsInvalidCountry);
                    // The error state also blocks StoreLocationAndClosePageAsync until a later
                    // search clears it.
                    ContentStateInputFieldLocation = InputFieldContentState.Error;
                }
            }
            catch
            {
                await _appToastService.ShowToast(GeneralErrorText, AnalyticsComponentName, ToastState.Red);
            }
        }

        #endregion

        #region Commands

        private void ExecuteLocationInputFieldImageButtonClickCommandAsync()
        {
            // Going through the setter with empty text restores the default suggestions and clears
            // any error state.
            LocationUserInput = string.Empty;
        }

        private async Task ExecuteLocationInputFieldKeyboardReturnButtonClickCommandAsync()
        {
            // Empty input skips validation and goes straight to storing. Since no allowed name
            // normally equals empty text, this stores the parameter with no selected country and
            // closes the page.
            if (!string.IsNullOrEmpty(LocationUserInput))
            {
                await UseCurrentUserInputIfValidAsync();
            }
            else
            {
                await StoreLocationAndClosePageAsync();
            }
        }

        private async Task ExecuteLocationSuggestionClickCommandAsync(string clickLocationName)
        {
            // Setting the text first reruns the search, and its error state decides whether the
            // store step goes ahead. For example, a clicked name of two or more characters that no
            // allowed country contains sets Error, and the page stays open.
            LocationUserInput = clickLocationName;

            await StoreLocationAndClosePageAsync();
        }

        private async Task StoreLocationAndClosePageAsync()
        {
            // When the input is in error state nothing is stored and the page stays open.
            if (ContentStateInputFieldLocation != InputFieldContentState.Error)
            {
                // Case-insensitive lookup: with no match, or no allowed list, SelectedCountry
                // becomes null and any earlier choice is cleared.
                _navigationParameter.SelectedCountry = _navigationParameter.AllowedCountries?.FirstOrDefault(p => p.Name.ToLower() == LocationUserInput?.ToLower());
                // The whole parameter is stored, not just the country, under the shared key before
                // the page closes.
                await _temporaryDataService?.StoreSelection(StorageKeyCountrySearch, _navigationParameter);

                await NavigationService.Close(this);
            }
        }

        #endregion

        #region Functions

        private void SearchLocationsAsync()
        {
            // Filtering starts at two characters. Empty or single-character input falls through to
            // the reset branch below.
            if (!string.IsNullOrEmpty(LocationUserInput) && LocationUserInput?.Length > 1)
            {
                // This is a case-insensitive substring filter. For example, input "LAND" keeps any
                // allowed name containing "land", such as "Nederland". A null allowed list yields
                // an empty result.
                List<AdminCountry> searchFilterResult = _navigationParameter.AllowedCountries?.Where(p => p.Name.ToLower().Contains(LocationUserInput.ToLower())).ToList() ?? new List<AdminCountry>();
                LocationSuggestions.ReplaceWith(searchFilterResult.Select(p => new CountrySuggestion(p.Name, false)));

                if (searchFilterResult == null || searchFilterResult.Count == 0)
                {
                    // Without any substring hit, only an exact case-sensitive name match counts as
                    // valid. Anything else puts the field into Error and sends the invalid-country
                    // analytics event.
                    ContentStateInputFieldLocation = _navigationParameter.AllowedCountries?.Any(p => p.Name == LocationUserInput) == true ? InputFieldContentState.None : InputFieldContentState.Error;

                    if (ContentStateInputFieldLocation == InputFieldContentState.Error)
                    {
                        AnalyticsService.Send(_analyticsInvalidCountry);
                    }
                }
                else
                {
                    // At least one suggestion matched, so any earlier error is cleared.
                    ContentStateInputFieldLocation = InputFieldContentState.None;
                }
            }
            else
            {
                // Only an Error state is reset here; any other state is left as it is before the
                // default suggestions return.
                if (ContentStateInputFieldLocation == InputFieldContentState.Error)
                {
                    ContentStateInputFieldLocation = InputFieldContentState.None;
                }

                LocationSuggestions.ReplaceWith(DefaultLocationSuggestions);
            }
        }
        #endregion
    }
}
