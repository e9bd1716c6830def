/*
 * Backs the address tab of an onboarding personal-information step, with fields for country,
 * postal code, street, house number, suffix and city. Each field has a content state (default or
 * error) and an interaction state. When the tab appears it first looks in temporary storage for a
 * country chosen on the country search page. Only when none is stored and no address has been
 * loaded yet does it fetch the saved address from the onboarding service and copy it into the
 * fields. Submitting checks the postal code, sends the address through the onboarding service, and
 * then either publishes a next-step navigation message or marks the rejected fields as errors.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.CountrySearch;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Model.Address;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.Tabs
{
    public class PersonalInformationAddressSubViewModel : BaseTabViewModel
    {
        private readonly IMvxMessenger _mvxMessenger;
        private readonly IOnboardingService _onboardingService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IAddressService _addressService;

        /// <summary>
        /// Address and allowed-country list from the last successful load or bundle reload. It is
        /// null until then, and that null is what makes TabAppeared fetch it and makes the
        /// CountryValue setter skip its name lookup.
        /// </summary>
        private AdminAddressResult _adminAddressResult;
        /// <summary>
        /// Country object sent with the update and handed to the country search page. It is kept
        /// apart from CountryValue, the displayed name, and is not written to the bundle, so after
        /// a reload it is rebuilt only by the CountryValue setter's lookup.
        /// </summary>
        private AdminCountry _selectedCountry;
        private bool _showBodyText;
        private MvxNotifyTask _loaderTask;
        private string _countryValue;
        private string _postalCodeValue;
        private string _streetValue;
        private string _houseNumberValue;
        private string _houseNumberSufixValue;
        private string _cityValue;
        private InputFieldContentState _contentStateCountry;
        private InputFieldContentState _contentStatePostalCode;
        private InputFieldContentState _contentStateStreet;
        private InputFieldContentState _contentStateHouseNumber;
        private InputFieldContentState _contentStateHouseNumberSufix;
        private InputFieldContentState _contentStateCity;
        private InputFieldInteractionState _interactionStateCountry;
        private InputFieldInteractionState _interactionStatePostalCode;
        private InputFieldInteractionState _interactionStateStreet;
        private InputFieldInteractionState _interactionStateHouseNumber;
        private InputFieldInteractionState _interactionStateHouseNumberSufix;
        private InputFieldInteractionState _interactionStateCity;

        public static string AnalyticsComponentName => ScreenAnalytics.PersonalInformationAddress;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public string ButtonText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_button_action, TextType.Action);

        public string BodyTitleText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_body, TextType.Body);

        public string BodyText => TextService.Format(Messages.Messages.onboarding_personalinformation_contact_body, TextType.Body);

        public string CountryLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_country_label, TextType.Title);

        public string PostalCodeLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_zipcode_label, TextType.Title);

        public string PostalCodeErrorText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_zipcode_invalid_label, TextType.Label);

        public string HouseNumberLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_housenumber_label, TextType.Title);

        public string HouseNumberSufixLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_addition_label, TextType.Title);

        public string HouseNumberSufixOptionalLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_addition_optional_label, TextType.Body);

        public string StreetLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_streetname_label, TextType.Title);

        public string CityLabelText => TextService.Format(Messages.Messages.onboarding_personalinformation_address_city_label, TextType.Title);

        public string ImageResourceLocation => "basic_web";

        public System.Drawing.Color TextColorLabelTextFields => MileFen.Core.Resources.ColorSets.ColorSets.SubtleBodyText;

        public System.Drawing.Color ImageButtonColor => MileFen.Core.Resources.ColorSets.ColorSets.BrandColor;

        /// <summary>
        /// Expression-bodied, so every read of this property builds a new command instance; the
        /// same holds for the other commands below.
        /// </summary>
        public IMvxAsyncCommand OpenCountrySearchPageCommand => new MvxAsyncCommand(ExecuteOpenCountrySearchPageCommandAsync);

        /// <summary>
        /// Assigned only by OnGetAdminAddressSuccess and by the bundle reload; see
        /// OnGetAdminAddressSuccess for when it becomes true.
        /// </summary>
        public bool ShowBodyText
        {
            get => _showBodyText;
            set
            {
                SetProperty(ref _showBodyText, value);
            }
        }

        public MvxNotifyTask LoaderTask { get => _loaderTask; set => SetProperty(ref _loaderTask, value); }

        public string CountryValue
        {
            get => _countryValue;
            set
            {
                SetProperty(ref _countryValue, value);

                // Once an address is loaded, the name is looked up by exact match in the allowed
                // list and _selectedCountry becomes the first match, or null when no entry has
                // that name. Example: setting a name present in the list selects that entry;
                // setting an empty string clears the selection. Before any load, _selectedCountry
                // is left alone.
                if (_adminAddressResult != null)
                {
                    _selectedCountry = _adminAddressResult.AllowedCountries.FirstOrDefault(p => p.Name == CountryValue);
                }
                UpdateButtonDisabledState();
            }
        }

        public string PostalCodeValue
        {
            get => _postalCodeValue;
            set
            {
                SetProperty(ref _postalCodeValue, value);
                // Every address field setter re-evaluates the button state, so the button tracks
                // each keystroke or programmatic fill.
                UpdateButtonDisabledState();
            }
        }

        public string StreetValue
        {
            get => _streetValue;
            set
            {
                SetProperty(ref _streetValue, value);
                UpdateButtonDisabledState();
            }
        }

        public string HouseNumberValue
        {
            get => _houseNumberValue;
            set
            {
                SetProperty(ref _houseNumberValue, value);
                UpdateButtonDisabledState();
            }
        }

        public string HouseNumberSufixValue
        {
            get => _houseNumberSufixValue;
            set
            {
                SetProperty(ref _houseNumberSufixValue, value);
                UpdateButtonDisabledState();
            }
        }

        public string CityValue
        {
            get => _cityValue;
            set
            {
                SetProperty(ref _cityValue, value);
                UpdateButtonDisabledState();
            }
        }

        /// <summary>
        /// Unlike the SetProperty-based properties, this setter raises a change notification on
        /// every assignment, even when the value does not change.
        /// </summary>
        public bool IsButtonDisabled
        {
            get => _isButtonDisabled;
            set
            {
                _isButtonDisabled = value;
                RaisePropertyChanged(nameof(IsButtonDisabled));
            }
        }

        public InputFieldContentState ContentStateCountry
        {
            get => _contentStateCountry;
            set
            {
                SetProperty(ref _contentStateCountry, value);
            }
        }

        public InputFieldContentState ContentStatePostalCode
        {
            get => _contentStatePostalCode;
            set
            {
                SetProperty(ref _contentStatePostalCode, value);
            }
        }

        public InputFieldContentState ContentStateStreet
        {
            get => _contentStateStreet;
            set
            {
                SetProperty(ref _contentStateStreet, value);
            }
        }

        public InputFieldContentState ContentStateHouseNumber
        {
            get => _contentStateHouseNumber;
            set
            {
                SetProperty(ref _contentStateHouseNumber, value);
            }
        }

        public InputFieldContentState ContentStateHouseNumberSufix
        {
            get => _contentStateHouseNumberSufix;
            set
            {
                SetProperty(ref _contentStateHouseNumberSufix, value);
            }
        }

        public InputFieldContentState ContentStateCity
        {
            get => _contentStateCity;
            set
            {
                SetProperty(ref _contentStateCity, value);
            }
        }

        public InputFieldInteractionState InteractionStateCountry
        {
            get => _interactionStateCountry;
            set
            {
                SetProperty(ref _interactionStateCountry, value);

                // Focusing a field resets its content state to Default. Every field below follows
                // the same pattern, so an error shown after a submit disappears as soon as the
                // user returns to that field.
                if (InteractionStateCountry == InputFieldInteractionState.Focused)
                {
                    ContentStateCountry = InputFieldContentState.Default;
                }
            }
        }

        public InputFieldInteractionState InteractionStatePostalCode
        {
            get => _interactionStatePostalCode;
            set
            {
                SetProperty(ref _interactionStatePostalCode, value);

                if (InteractionStatePostalCode == InputFieldInteractionState.Focused)
                {
                    ContentStatePostalCode = InputFieldContentState.Default;
                }
            }
        }

        public InputFieldInteractionState InteractionStateStreet
        {
            get => _interactionStateStreet;
            set
            {
                SetProperty(ref _interactionStateStreet, value);

                if (InteractionStateStreet == InputFieldInteractionState.Focused)
                {
                    ContentStateStreet = InputFieldContentState.Default;
                }
            }
        }

        public InputFieldInteractionState InteractionStateHouseNumber
        {
            get => _interactionStateHouseNumber;
            set
            {
                SetProperty(ref _interactionStateHouseNumber, value);

                if (InteractionStateHouseNumber == InputFieldInteractionState.Focused)
                {
                    ContentStateHouseNumber = InputFieldContentState.Default;
                }
            }
        }

        public InputFieldInteractionState InteractionStateHouseNumberSufix
        {
            get => _interactionStateHouseNumberSufix;
            set
            {
                SetProperty(ref _interactionStateHouseNumberSufix, value);

                if (InteractionStateHouseNumberSufix == InputFieldInteractionState.Focused)
                {
                    ContentStateHouseNumberSufix = InputFieldContentState.Default;
                }
            }
        }

        public InputFieldInteractionState InteractionStateCity
        {
            get => _interactionStateCity;
            set
            {
                SetProperty(ref _interactionStateCity, value);

                if (InteractionStateCity == InputFieldInteractionState.Focused)
                {
                    ContentStateCity = InputFieldContentState.Default;
                }
            }
        }

        /// <summary>
        /// Runs the postal code check with address lookup, so confirming the postal code on the
        /// keyboard can fill in street and city.
        /// </summary>
        public IMvxAsyncCommand KeyboardDoneButtonPostalCodeClicked => new MvxAsyncCommand(ExecuteKeyboardDonePostcalCodeClickedAsync);

        /// <summary>
        /// The submit work is wrapped in LoaderTask so the view can follow its progress, and the
        /// command returns that same task, so the command finishes only when the submit does.
        /// </summary>
        public IMvxAsyncCommand ButtonClickedCommand => new MvxAsyncCommand(() =>
        {
            CreateLoaderTask(ExecuteButtonClickedCommandAsync());
            return LoaderTask.Task;
        });

        /// <summary>
        /// Starts true so the button is disabled until UpdateButtonDisabledState first runs, which
        /// happens in TabAppeared and in every field setter.
        /// </summary>
        private bool _isButtonDisabled = true;

        public PersonalInformationAddressSubViewModel(IMvxMessenger mvxMessenger, IOnboardingService onboardingService,
            IServiceErrorHandlingService serviceErrorHandlingService, ITemporaryDataService temporaryDataService,
            IAddressService addressService)
        {
            _mvxMessenger = mvxMessenger;
            _onboardingService = onboardingService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _temporaryDataService = temporaryDataService;
            _addressService = addressService;
        }

        /// <summary>
        /// The stored country selection is checked first, and when one exists the remote load is
        /// skipped for this appearance. Otherwise the address is fetched only while
        /// _adminAddressResult is null, so later appearances reuse the data already loaded. Because
        /// the method is async void, its caller does not wait for either step.
        /// </summary>
        public override async void TabAppeared()
        {
            base.TabAppeared();

            // Evaluated before any await so that restored or default field values set the button
            // right away.
            UpdateButtonDisabledState();

            if (await LoadCountrySearchFilter() == false)
            {
                if (_adminAddressResult == null)
                {
                    // Wrapped in LoaderTask so the view can show progress; results arrive through
                    // the two callbacks rather than as a return value.
                    CreateLoaderTask(_onboardingService.GetAdminAddressAsync(OnGetAdminAddressSuccess, OnGetAdminAddressFailure));
                    await LoaderTask.Task;
                }
            }
        }

        /// <summary>
        /// Each value is stored under its property or field name, and ReloadFromBundle must read
        /// the same keys. _selectedCountry is not stored; it is rebuilt when CountryValue is
        /// reloaded.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            SaveStateToBundle(bundle, nameof(_adminAddressResult), _adminAddressResult);
            SaveStateToBundle(bundle, nameof(CountryValue), CountryValue);
            SaveStateToBundle(bundle, nameof(PostalCodeValue), PostalCodeValue);
            SaveStateToBundle(bundle, nameof(StreetValue), StreetValue);
            SaveStateToBundle(bundle, nameof(HouseNumberValue), HouseNumberValue);
            SaveStateToBundle(bundle, nameof(HouseNumberSufixValue), HouseNumberSufixValue);
            SaveStateToBundle(bundle, nameof(CityValue), CityValue);

            SaveStateToBundle(bundle, nameof(ShowBodyText), ShowBodyText);

            SaveStateToBundle(bundle, nameof(ContentStateCountry), ContentStateCountry);
            SaveStateToBundle(bundle, nameof(ContentStatePostalCode), ContentStatePostalCode);
            SaveStateToBundle(bundle, nameof(ContentStateStreet), ContentStateStreet);
            SaveStateToBundle(bundle, nameof(ContentStateHouseNumber), ContentStateHouseNumber);
            SaveStateToBundle(bundle, nameof(ContentStateHouseNumberSufix), ContentStateHouseNumberSufix);
            SaveStateToBundle(bundle, nameof(ContentStateCity), ContentStateCity);

            SaveStateToBundle(bundle, nameof(InteractionStateCountry), InteractionStateCountry);
            SaveStateToBundle(bundle, nameof(InteractionStatePostalCode), InteractionStatePostalCode);
            SaveStateToBundle(bundle, nameof(InteractionStateStreet), InteractionStateStreet);
            SaveStateToBundle(bundle, nameof(InteractionStateHouseNumber), InteractionStateHouseNumber);
            SaveStateToBundle(bundle, nameof(InteractionStateHouseNumberSufix), InteractionStateHouseNumberSufix);
            SaveStateToBundle(bundle, nameof(InteractionStateCity), InteractionStateCity);
        }

        /// <summary>
        /// Order matters: _adminAddressResult is restored before CountryValue so that the
        /// CountryValue setter can rebuild _selectedCountry from the restored allowed list.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            _adminAddressResult = ReloadFromBundle(state, nameof(_adminAddressResult), _adminAddressResult);
            CountryValue = ReloadFromBundle(state, nameof(CountryValue), CountryValue);
            PostalCodeValue = ReloadFromBundle(state, nameof(PostalCodeValue), PostalCodeValue);
            StreetValue = ReloadFromBundle(state, nameof(StreetValue), StreetValue);
            HouseNumberValue = ReloadFromBundle(state, nameof(HouseNumberValue), HouseNumberValue);
            HouseNumberSufixValue = ReloadFromBundle(state, nameof(HouseNumberSufixValue), HouseNumberSufixValue);
            CityValue = ReloadFromBundle(state, nameof(CityValue), CityValue);

            ShowBodyText = ReloadFromBundle(state, nameof(ShowBodyText), ShowBodyText);

            ContentStateCountry = ReloadFromBundle(state, nameof(ContentStateCountry), ContentStateCountry);
            ContentStatePostalCode = ReloadFromBundle(state, nameof(ContentStatePostalCode), ContentStatePostalCode);
            ContentStateStreet = ReloadFromBundle(state, nameof(ContentStateStreet), ContentStateStreet);
            ContentStateHouseNumber = ReloadFromBundle(state, nameof(ContentStateHouseNumber), ContentStateHouseNumber);
            ContentStateHouseNumberSufix = ReloadFromBundle(state, nameof(ContentStateHouseNumberSufix), ContentStateHouseNumberSufix);
            ContentStateCity = ReloadFromBundle(state, nameof(ContentStateCity), ContentStateCity);

            // Interaction states are restored after content states. A field restored as Focused
            // resets its freshly restored content state to Default through its setter, so an error
            // on that field is not shown again.
            InteractionStateCountry = ReloadFromBundle(state, nameof(InteractionStateCountry), InteractionStateCountry);
            InteractionStatePostalCode = ReloadFromBundle(state, nameof(InteractionStatePostalCode), InteractionStatePostalCode);
            InteractionStateStreet = ReloadFromBundle(state, nameof(InteractionStateStreet), InteractionStateStreet);
            InteractionStateHouseNumber = ReloadFromBundle(state, nameof(InteractionStateHouseNumber), InteractionStateHouseNumber);
            InteractionStateHouseNumberSufix = ReloadFromBundle(state, nameof(InteractionStateHouseNumberSufix), InteractionStateHouseNumberSufix);
            InteractionStateCity = ReloadFromBundle(state, nameof(InteractionStateCity), InteractionStateCity);
        }

        /// <summary>
        /// ShowBodyText is computed before the fields are overwritten. It is true only when the
        /// service returned at least one non-empty address part and every local field is still
        /// empty. Example: the service returns a postal code and city while the user has typed
        /// nothing, giving true; had the user already typed a street, it gives false.
        /// </summary>
        private Task OnGetAdminAddressSuccess(AdminAddressResult adminAddressResult)
        {
            ShowBodyText = ((!string.IsNullOrEmpty(adminAddressResult?.Address?.Country?.Name)
                || !string.IsNullOrEmpty(adminAddressResult?.Address?.PostalCode)
                || !string.IsNullOrEmpty(adminAddressResult?.Address?.HouseNumber)
                || !string.IsNullOrEmpty(adminAddressResult?.Address?.HouseNumberSuffix)
                || !string.IsNullOrEmpty(adminAddressResult?.Address?.Street)
                || !string.IsNullOrEmpty(adminAddressResult?.Address?.City)) &&
                (string.IsNullOrEmpty(CountryValue)
                && string.IsNullOrEmpty(PostalCodeValue)
                && string.IsNullOrEmpty(HouseNumberValue)
                && string.IsNullOrEmpty(HouseNumberSufixValue)
                && string.IsNullOrEmpty(StreetValue)
                && string.IsNullOrEmpty(CityValue)));

            // The result must be stored before CountryValue is set so the setter searches the new
            // allowed list. _selectedCountry is assigned directly right after, replacing whatever
            // the name lookup found with the service's own country object. Every field is
            // overwritten by the service values, null parts included.
            _adminAddressResult = adminAddressResult;
            CountryValue = adminAddressResult?.Address?.Country?.Name;
            _selectedCountry = adminAddressResult?.Address?.Country;
            PostalCodeValue = _adminAddressResult?.Address?.PostalCode;
            HouseNumberValue = _adminAddressResult?.Address?.HouseNumber;
            HouseNumberSufixValue = _adminAddressResult?.Address?.HouseNumberSuffix;
            StreetValue = _adminAddressResult?.Address?.Street;
            CityValue = _adminAddressResult?.Address?.City;

            UpdateButtonDisabledState();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Passes the status, tagged with the load call's name, to the shared error handler on the
        /// main thread.
        /// </summary>
        private async Task OnGetAdminAddressFailure(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.GetAdminAddressAsync));
            });
        }

        /// <summary>
        /// The postal code is checked without address lookup, and the update is sent only when that
        /// check leaves the postal code in Default. For any country other than "NL", or with no
        /// country selected, the check always sets Default, so the update is always sent.
        /// </summary>
        private async Task ExecuteButtonClickedCommandAsync()
        {
            AnalyticsUtils.SendOnboardingStep(AnalyticsComponentName, "4.4", AnalyticsEvents.value_step_flow_name_personal_information);
            await VerifyPostcalCode(false);

            if (ContentStatePostalCode == InputFieldContentState.Default)
            {
                await _onboardingService.UpdateAdminAddress(new AdminAddress()
                {
                    Country = _selectedCountry,
                    PostalCode = PostalCodeValue,
                    HouseNumber = HouseNumberValue,
                    HouseNumberSuffix = HouseNumberSufixValue,
                    Street = StreetValue,
                    City = CityValue
                }, OnUpdateAdminAddressSuccess, OnUpdateAdminAddressFailure);
            }

        }

        private Task OnUpdateAdminAddressSuccess(System.Collections.Generic.List<AdminAddressValidation> result)
        {
            // An empty validation list means the address was accepted, and the flow moves to the
            // next step. A null list is treated the same as an empty one.
            result = result ?? new System.Collections.Generic.List<AdminAddressValidation>();
            if (result?.Count == 0)
            {
                _mvxMessenger.Publish(new OnlineOnboardingTabNavigationMessage(this)
                {
                    NavigationType = OnlineOnboardingTabNavigationType.NextStep
                });
            }

            // Each validation entry marks its field as Error. Entries with any other field name
            // are ignored, and duplicate entries just set the same state again. An empty list
            // skips the loop after the navigation message.
            foreach (AdminAddressValidation a in result)
            {
                if (a.FieldName == AdminAddressFieldName.CountryCode)
                {
                    ContentStateCountry = InputFieldContentState.Error;
                }
                else if (a.FieldName == AdminAddressFieldName.PostalCode)
                {
                    ContentStatePostalCode = InputFieldContentState.Error;
                }
                else if (a.FieldName == AdminAddressFieldName.HouseNumber)
                {
                    ContentStateHouseNumber = InputFieldContentState.Error;
                }
                else if (a.FieldName == AdminAddressFieldName.HouseNumberSuffix)
                {
                    ContentStateHouseNumberSufix = InputFieldContentState.Error;
                }
                else if (a.FieldName == AdminAddressFieldName.Street)
                {
                    ContentStateStreet = InputFieldContentState.Error;
                }
                else if (a.FieldName == AdminAddressFieldName.City)
                {
                    ContentStateCity = InputFieldContentState.Error;
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Same handling as the load failure, tagged with the update call's name instead.
        /// </summary>
        private async Task OnUpdateAdminAddressFailure(ServiceStatus serviceStatus)
        {
            await InvokeOnMainThreadAsync(async () =>
            {
                await _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(_onboardingService.UpdateAdminAddress));
            });
        }

        /// <summary>
        /// Passes the current selection and the allowed list, which is null when no address has
        /// been loaded yet. A selection stored under the country search key is read by
        /// LoadCountrySearchFilter the next time the tab appears.
        /// </summary>
        private async Task ExecuteOpenCountrySearchPageCommandAsync()
        {
            await NavigationService.Navigate<CountrySearchViewModel, CountrySearchNavigationParameter>(new CountrySearchNavigationParameter()
            {
                SelectedCountry = _selectedCountry,
                AllowedCountries = _adminAddressResult?.AllowedCountries,
                SearchScenario = CountrySearchScenario.PersonalInformationAddress
            });
        }

        /// <summary>
        /// Returns true whenever a country search selection is found in temporary storage, whether
        /// or not it differs from the current one, and false when none is found. The body runs
        /// through Task.Run, so the property setters inside it run on a thread-pool thread.
        /// </summary>
        private Task<bool> LoadCountrySearchFilter()
        {
            return Task.Run(async () =>
            {
                CountrySearchNavigationParameter countrySearchNavigationParameter = await _temporaryDataService.LoadSelection<CountrySearchNavigationParameter>("StorageKeyCountrySearch");
                if (countrySearchNavigationParameter != null)
                {
                    // A returned selection clears any earlier error on the country field.
                    ContentStateCountry = InputFieldContentState.Default;

                    /*Select country was changed*/
                    if (_selectedCountry?.Code != countrySearchNavigationParameter.SelectedCountry?.Code)
                    {
                        _selectedCountry = countrySearchNavigationParameter.SelectedCountry;
                        // Setting CountryValue runs its setter, which, once an address is loaded,
                        // replaces the country just assigned with the allowed-list entry of the
                        // same name, or with null when no name matches.
                        CountryValue = _selectedCountry?.Name;
                        /*Clear input fields*/
                        ClearInputFields();
                    }
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Blanking the fields through their setters also disables the submit button, because the
        /// required fields are now empty. Only the postal code's error state is reset; the other
        /// fields keep their content states.
        /// </summary>
        private void ClearInputFields()
        {
            PostalCodeValue = string.Empty;
            HouseNumberValue = string.Empty;
            HouseNumberSufixValue = string.Empty;
            StreetValue = string.Empty;
            CityValue = string.Empty;

            ContentStatePostalCode = InputFieldContentState.Default;
        }

        private async Task ExecuteKeyboardDonePostcalCodeClickedAsync()
        {
            await VerifyPostcalCode(true);
        }

        /// <summary>
        /// The button is disabled when any of country, postal code, street, house number or city is
        /// null or empty; the suffix is optional. Example: all filled but city is "", so disabled;
        /// all filled with the suffix empty, so enabled.
        /// </summary>
        private void UpdateButtonDisabledState()
        {
            IsButtonDisabled = !(!string.IsNullOrEmpty(CountryValue)
                && !string.IsNullOrEmpty(PostalCodeValue)
                && !string.IsNullOrEmpty(StreetValue)
                && !string.IsNullOrEmpty(HouseNumberValue))
                || string.IsNullOrEmpty(CityValue);
        }

        /// <summary>
        /// The postal code is checked only when the selected country code is "NL": an empty value
        /// or one rejected by ValidationUtils.ValidatePostalCode sets Error, otherwise Default.
        /// With lookForAddress true, a valid code is also sent with the country code to the address
        /// service. A hit overwrites city and street, and no hit sets Error. Any other country, or
        /// none, gets Default without checking.
        /// </summary>
        public async Task VerifyPostcalCode(bool lookForAddress)
        {
            if (_selectedCountry != null && "NL".Equals(_selectedCountry.Code))
            {
                if (string.IsNullOrEmpty(PostalCodeValue))
                {
                    ContentStatePostalCode = InputFieldContentState.Error;
                }
                else if (ValidationUtils.ValidatePostalCode(PostalCodeValue) == PostalCodeValidationResult.Invalid)
                    ContentStatePostalCode = InputFieldContentState.Error;
                else
                {
                    ContentStatePostalCode = InputFieldContentState.Default;

                    if (lookForAddress)
                    {
                        AddressData address = await _addressService.FindByPostalCodeAsync(PostalCodeValue, _selectedCountry.Code);
                        if (address != null)
                        {
                            CityValue = address.City;
                            StreetValue = address.Street;
                        }
                        else
                        {
                            ContentStatePostalCode = InputFieldContentState.Error;
                        }
                    }
                }
            }
            else
            {
                ContentStatePostalCode = InputFieldContentState.Default;
            }
        }
        /// <summary>
        /// Wraps an already started task in an MvxNotifyTask and publishes it as LoaderTask. The
        /// work itself began when the caller created the task, not here.
        /// </summary>
        private void CreateLoaderTask(Task asyncTask)
        {
            LoaderTask = MvxNotifyTask.Create(async () =>
            {
                await asyncTask;
            });
        }
    }
}
