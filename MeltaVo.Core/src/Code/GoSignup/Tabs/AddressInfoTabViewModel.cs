/*
 * Drives the address step of a tabbed signup flow. It holds the country, postal code, house
 * number, suffix, street and city fields, each with an Error/Normal content state and, for most
 * fields, a touched/untouched interaction state. When the tab appears it picks a default country,
 * applies any stored country-search result, and fills empty fields from the shared form data on
 * GoSignupTabBarViewModel. Every edit publishes whether Next may be enabled. A Next click for this
 * tab validates locally, copies the fields into the shared form data and asks the registration
 * service to validate the address, then navigates or flags fields depending on the result.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MileFen.Core.Resources.ColorSets;
using MeltaVo.Core.Code.CountrySearch;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Services;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Model.Address;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.GoSignup.Tabs.Messages;
using MeltaVo.Core.Code.GoSignup.TabBar;

namespace MeltaVo.Core.Code.GoSignup.Tabs;

/// <summary>
/// Shares form data with the other tabs through the static GoSignupTabBarViewModel.CurrentFormData.
/// It listens for Next clicks only between ViewAppeared and ViewDisappeared.
/// </summary>
public class AddressInfoTabViewModel : BaseTabViewModel
{
    /// <summary>
    /// Used for the analytics override, the step analytics event and the general-error toasts, so
    /// these all report the same component name.
    /// </summary>
    public static string AnalyticsComponentName => ScreenAnalytics.AddressInfoTabGoRegistration;
    private readonly IMvxMessenger _mvxMessenger;
    private readonly ITemporaryDataService _temporaryDataService;
    private readonly IGoRegistrationService _goRegistrationService;
    private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
    private readonly IAddressService _addressService;

    /// <summary>
    /// Non-null only while subscribed to Next clicks. The null check in SubscribeToTabBarMessages
    /// keeps a second ViewAppeared from adding a second handler.
    /// </summary>
    private MvxSubscriptionToken? _tokenNextButtonClicked;
    /// <summary>
    /// The selected country is the source of truth; Country only holds its Description for display.
    /// </summary>
    private GoCountry? _selectedCountry;
    private string? _country;
    private InputFieldContentState _countryContentState;
    private InputFieldInteractionState _countryInteractionState;
    private string? _postalCode;
    private InputFieldContentState _postalCodeContentState;
    private InputFieldInteractionState _postalCodeInteractionState;
    private string? _houseNumber;
    private InputFieldContentState _houseNumberContentState;
    private InputFieldInteractionState _houseNumberInteractionState;
    private string? _houseNumberSuffix;
    private string? _street;
    private InputFieldContentState _streetContentState;
    private InputFieldInteractionState _streetInteractionState;
    private string? _city;
    private InputFieldContentState _cityContentState;
    private InputFieldInteractionState _cityInteractionState;
    /// <summary>
    /// Wraps the Next-click validation work so the view can bind to its running and finished state.
    /// </summary>
    private MvxNotifyTask? _loaderTask;

    /// <summary>
    /// Formatted again on every read, like the public label properties below.
    /// </summary>
    private string _errorServerAlreadyRegisteredText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_serveralreadyregistered_error_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string Title => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_title, MeltaVo.Core.Code.Common.Services.Text.TextType.Title);
    public string CountryTitle => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_country_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string PostalCodeTitle => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_postalCode_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string HouseNrTitle => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_houseNumber_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string HouseSuffixTitle => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_houseNumberSuffix_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string StreetTitle => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_street_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string CityTitle => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_city_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string HouseNumberSufixOptionalLabelText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_optional_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string CountryErrorText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_country_error_required_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string PostalCodeErrorText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_postalCode_error_invalid_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string HouseNumberErrorText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_houseNumber_error_required_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string StreetErrorText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_street_error_required_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
    public string CityErrorText => TextService.Format(MeltaVo.Core.Messages.Messages.go_registration_addressDetails_city_error_required_label, MeltaVo.Core.Code.Common.Services.Text.TextType.Label);
   
    public string ImageResourceLocation => "basic_current_location";
    public Color ImageButtonColor => ColorSets.BrandColor;
    public Color TextColorLabelTextFields => ColorSets.SubtleBodyText;

    /// <summary>
    /// Each read of these getters builds a new command instance.
    /// </summary>
    public IMvxAsyncCommand OpenCountrySearchCommand => new MvxAsyncCommand(ExecuteOpenCountrySearchPageCommandAsync);
    public IMvxAsyncCommand KeyboardDoneButtonPostalCodeClicked => new MvxAsyncCommand(ExecuteKeyboardDonePostcalCodeClickedAsync);

    /// <summary>
    /// Compared by reference, so a new GoCountry with the same code still counts as a change and
    /// resets Country and the content state. Assigning null puts the country field into Error, and
    /// any country puts it back to Normal. This property raises no change notification of its own;
    /// the Country setter republishes the Next state.
    /// </summary>
    internal GoCountry? SelectedCountry
    {
        get => _selectedCountry;
        set
        {
            if(ReferenceEquals(_selectedCountry, value)) return;

            _selectedCountry = value;
            Country = SelectedCountry?.Description;
            CountryContentState = SelectedCountry == null ? InputFieldContentState.Error : InputFieldContentState.Normal;
        }
    }

    public string? Country
    {
        get => _country;
        // The callback runs after a change and republishes whether Next is enabled; the
        // interaction-state setters below use the same SetProperty overload without a callback.
        set => SetProperty(ref _country, value, () => UpdateNextButtonDisabledState());
    }

    public InputFieldContentState CountryContentState
    {
        get => _countryContentState;
        set => SetProperty(ref _countryContentState, value);
    }

    public InputFieldInteractionState CountryInteractionState
    {
        get => _countryInteractionState;
        // The SetProperty result is ignored, so the Touched reset also runs when the state was
        // already Touched.
        set
        {
            SetProperty(ref _countryInteractionState, value);
            if (CountryInteractionState == InputFieldInteractionState.Touched)
            {
                CountryContentState = InputFieldContentState.Normal;
            }
        }
    }

    public string? PostalCode
    {
        get => _postalCode;
        set => SetProperty(ref _postalCode, value, () =>
        {
            UpdateNextButtonDisabledState();
        });
    }

    public InputFieldContentState PostalCodeContentState
    {
        get => _postalCodeContentState;
        set => SetProperty(ref _postalCodeContentState, value);
    }

    public InputFieldInteractionState PostalCodeInteractionState
    {
        get => _postalCodeInteractionState;
        // Every assignment of UnTouched starts a postal code lookup, even when the state has not
        // changed, so the Next-click handler also triggers one.
        set
        {
            SetProperty(ref _postalCodeInteractionState, value);
            switch (PostalCodeInteractionState)
            {
                case InputFieldInteractionState.Touched:
                    PostalCodeContentState = InputFieldContentState.Normal;
                    break;
                case InputFieldInteractionState.UnTouched:
                    PostalCodeLookup();
                    break;
            }
        }
    }

    public string? HouseNumber
    {
        get => _houseNumber;
        // Null or empty input is stored as string.Empty, so after clearing the field the getter
        // returns "" rather than null. Both branches reset the content state to Normal. On every
        // assignment, changed or not, it republishes the Next state and raises a change
        // notification.
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                // Written straight to the field without SetProperty; the RaisePropertyChanged at
                // the end of the setter notifies the view instead.
                _houseNumber = string.Empty;
                HouseNumberContentState = InputFieldContentState.Normal;
            }
            else if (!string.IsNullOrEmpty(value) || int.TryParse(value, out _))
            {
                if (SetProperty(ref _houseNumber, value))
                {
                    HouseNumberContentState = InputFieldContentState.Normal;
                }
            }
            else
            {
                if (SetProperty(ref _houseNumber, string.Empty))
                {
                    HouseNumberContentState = InputFieldContentState.Error;
                }
            }

            UpdateNextButtonDisabledState();
            // Raised on every assignment so the bound view re-reads the normalized value, for
            // example "" after null was typed.
            RaisePropertyChanged(() => HouseNumber);
        }
    }

    public InputFieldContentState HouseNumberContentState
    {
        get => _houseNumberContentState;
        set => SetProperty(ref _houseNumberContentState, value);
    } 

    public InputFieldInteractionState HouseNumberInteractionState
    {
        get => _houseNumberInteractionState;
        set
        {
            SetProperty(ref _houseNumberInteractionState, value);
            if (HouseNumberInteractionState == InputFieldInteractionState.Touched)
            {
                HouseNumberContentState = InputFieldContentState.Normal;
            }
        }
    }

    public string? HouseNumberSuffix
    {
        get => _houseNumberSuffix;
        // The suffix is optional and is not part of AllowToContinue, but a change still
        // republishes the Next state.
        set => SetProperty(ref _houseNumberSuffix, value, () =>
        {
            UpdateNextButtonDisabledState();
        });
    }

    public string? Street
    {
        get => _street;
        set => SetProperty(ref _street, value, () =>
        {
            UpdateNextButtonDisabledState();
        });
    }
    public InputFieldContentState StreetContentState
    {
        get => _streetContentState;
        set => SetProperty(ref _streetContentState, value);
    }

    public InputFieldInteractionState StreetInteractionState
    {
        get => _streetInteractionState;
        set
        {
            SetProperty(ref _streetInteractionState, value);
            if (StreetInteractionState == InputFieldInteractionState.Touched)
            {
                StreetContentState = InputFieldContentState.Normal;
            }
        }
    }

    public string? City
    {
        get => _city;
        set => SetProperty(ref _city, value, () =>
        {
            UpdateNextButtonDisabledState();
        });
    }

    public InputFieldContentState CityContentState
    {
        get => _cityContentState;
        set => SetProperty(ref _cityContentState, value);
    }

    public InputFieldInteractionState CityInteractionState
    {
        get => _cityInteractionState;
        set
        {
            SetProperty(ref _cityInteractionState, value);
            if (CityInteractionState == InputFieldInteractionState.Touched)
            {
                CityContentState = InputFieldContentState.Normal;
            }
        }
    }

    /// <summary>
    /// Replaced on each Next click. The view binds to the newest task, and an earlier one is not
    /// cancelled.
    /// </summary>
    public MvxNotifyTask? LoaderTask
    {
        get => _loaderTask;
        set => SetProperty(ref _loaderTask, value);
    }

    /// <summary>
    /// The constructor only stores its dependencies. TextService, NavigationService and
    /// AppToastService are used but not injected here, so they come from BaseTabViewModel.
    /// </summary>
    public AddressInfoTabViewModel(IMvxMessenger mvxMessenger,
        ITemporaryDataService dataService,
        IGoRegistrationService goRegistrationService,
        IServiceErrorHandlingService serviceErrorHandlingService,
        IAddressService addressService)
    {
        _mvxMessenger = mvxMessenger;
        _temporaryDataService = dataService;
        _goRegistrationService = goRegistrationService;
        _serviceErrorHandlingService = serviceErrorHandlingService;
        _addressService = addressService;
    }

    public override string GetAnalyticsComponentName() => AnalyticsComponentName;

    /// <summary>
    /// Saves the text values and content states, but not the interaction states. SelectedCountry is
    /// saved too, so Country can be derived from it again on reload.
    /// </summary>
    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
        base.SaveStateToBundle(bundle);

        SaveStateToBundle(bundle, nameof(Country), Country);
        SaveStateToBundle(bundle, nameof(CountryContentState), CountryContentState);

        SaveStateToBundle(bundle, nameof(PostalCode), PostalCode);
        SaveStateToBundle(bundle, nameof(PostalCodeContentState), PostalCodeContentState);

        SaveStateToBundle(bundle, nameof(HouseNumber), HouseNumber);
        SaveStateToBundle(bundle, nameof(HouseNumberContentState), HouseNumberContentState);
        SaveStateToBundle(bundle, nameof(HouseNumberSuffix), HouseNumberSuffix);
        
        SaveStateToBundle(bundle, nameof(Street), Street);
        SaveStateToBundle(bundle, nameof(StreetContentState), StreetContentState);

        SaveStateToBundle(bundle, nameof(City), City);
        SaveStateToBundle(bundle, nameof(CityContentState), CityContentState);
        SaveStateToBundle(bundle, nameof(SelectedCountry), SelectedCountry);
    }

    /// <summary>
    /// Each value is read back under its nameof key, with the current value passed in.
    /// SelectedCountry is restored last, and its setter overwrites Country and CountryContentState
    /// whenever the restored instance differs from the current one.
    /// </summary>
    protected override void ReloadFromBundle(IMvxBundle state)
    {
        base.ReloadFromBundle(state);

        Country = ReloadFromBundle(state, nameof(Country), Country);
        CountryContentState = ReloadFromBundle(state, nameof(CountryContentState), CountryContentState);

        PostalCode = ReloadFromBundle(state, nameof(PostalCode), PostalCode);
        PostalCodeContentState = ReloadFromBundle(state, nameof(PostalCodeContentState), PostalCodeContentState);

        HouseNumber = ReloadFromBundle(state, nameof(HouseNumber), HouseNumber);
        HouseNumberContentState = ReloadFromBundle(state, nameof(HouseNumberContentState), HouseNumberContentState);
        HouseNumberSuffix = ReloadFromBundle(state, nameof(HouseNumberSuffix), HouseNumberSuffix);

        Street = ReloadFromBundle(state, nameof(Street), Street);
        StreetContentState = ReloadFromBundle(state, nameof(StreetContentState), StreetContentState);

        City = ReloadFromBundle(state, nameof(City), City);
        CityContentState = ReloadFromBundle(state, nameof(CityContentState), CityContentState);

        SelectedCountry = ReloadFromBundle(state, nameof(SelectedCountry), SelectedCountry);
    }

    /// <summary>
    /// The order matters. The default country is set first, then a country-search result can
    /// replace it, and only then are still-empty fields filled from the shared form data. The Next
    /// state is published last, after all the fields are settled.
    /// </summary>
    public override async void TabAppeared()
    {
        base.TabAppeared();

        SetDefaultCountry();

        await LoadFromCountrySearch();
        RecoverFromData();
        UpdateNextButtonDisabledState();
    }

    /// <summary>
    /// Subscribes only while this view is shown; ViewDisappeared undoes it.
    /// </summary>
    public override async void ViewAppeared()
    {
        base.ViewAppeared();
        await SubscribeToTabBarMessages();
    }

    public override void ViewDisappeared()
    {
        UnsubscribeFromTabBarMessages();
        base.ViewDisappeared();
    }

    /// <summary>
    /// Does nothing until the shared form data has loaded. The allowed list maps each form
    /// country's Description to Name. With no selection, an empty AdminCountry is passed. The
    /// chosen country is picked up later by LoadFromCountrySearch on the next TabAppeared.
    /// </summary>
    private async Task ExecuteOpenCountrySearchPageCommandAsync()
    {
        if (GoSignupTabBarViewModel.CurrentFormData == null)
        {
            return;
        }

        var allowedCountries = GoSignupTabBarViewModel.CurrentFormData.Countries
                  .Select(s => new AdminCountry { Code = s.Code, Name = s.Description })
                  .ToList();

        var parameter = new CountrySearchNavigationParameter
        {
            SelectedCountry = this.SelectedCountry != null ?
                       new AdminCountry { Name = this.SelectedCountry.Description, Code = this.SelectedCountry.Code }
                       : new AdminCountry(),
            AllowedCountries = allowedCountries,
            SearchScenario = CountrySearchScenario.GoJob,
        };

        await NavigationService.Navigate<CountrySearchViewModel, CountrySearchNavigationParameter>(parameter);
    }

    #region Messenger

    /// <summary>
    /// Runs synchronously and returns a completed task only to fit an awaitable call site.
    /// </summary>
    private Task SubscribeToTabBarMessages()
    {
        if (_tokenNextButtonClicked == null)
        {
            _tokenNextButtonClicked = _mvxMessenger.Subscribe<NextButtonClickedMessage>(OnNextButtonClickedMessageReceived);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The message reaches every subscribed tab, so the type check limits handling to clicks meant
    /// for this tab.
    /// </summary>
    private void OnNextButtonClickedMessageReceived(NextButtonClickedMessage message)
    {
        if (message.ForTabType != this.GetType()) return;

        // Setting UnTouched on the postal code runs a lookup through its setter. For the house
        // number, street and country, it leaves their content states as they are.
        PostalCodeInteractionState = InputFieldInteractionState.UnTouched;
        HouseNumberInteractionState = InputFieldInteractionState.UnTouched;
        StreetInteractionState = InputFieldInteractionState.UnTouched;
        CountryInteractionState = InputFieldInteractionState.UnTouched;

        // Nothing is sent to the service when local validation fails; IsValidInput has already
        // marked the failing fields.
        LoaderTask = MvxNotifyTask.Create(async () =>
        {
            if (IsValidInput())
            {
                UpdateFormData();

                // Sends the values UpdateFormData has just copied into the shared form data, with
                // City carried as Place. The result comes back through the success or error
                // callback instead of a return value.
                await _goRegistrationService.ValidateRegistrationAddressAsync(
                new RegistrationData
                {
                    PostalCode = GoSignupTabBarViewModel.CurrentFormData.PostalCode,
                    HouseNumber = GoSignupTabBarViewModel.CurrentFormData.HouseNumber,
                    HouseNumberSuffix = GoSignupTabBarViewModel.CurrentFormData.HouseNumberSuffix,
                    Street = GoSignupTabBarViewModel.CurrentFormData.Street,
                    City = GoSignupTabBarViewModel.CurrentFormData.Place
                },
                OnValidateRegistrationAddressSuccess,
                OnValidateRegistrationAddressError);
            }
        });
    }

    /// <summary>
    /// Clears the token so the next ViewAppeared subscribes again.
    /// </summary>
    private Task UnsubscribeFromTabBarMessages()
    {
        if (_tokenNextButtonClicked != null)
        {
            _mvxMessenger.Unsubscribe<NextButtonClickedMessage>(_tokenNextButtonClicked);
            _tokenNextButtonClicked = null;
        }
        return Task.CompletedTask;
    }

    #endregion

    /// <summary>
    /// Runs only when no country is chosen yet and the form data exists. It takes the first country
    /// whose code equals "NL" exactly (case-sensitive) and wraps it in a new GoCountry; when none
    /// matches, the selection stays null.
    /// </summary>
    private void SetDefaultCountry()
    {
        if (this.SelectedCountry != null || GoSignupTabBarViewModel.CurrentFormData == null ) 
            return;

        var country = GoSignupTabBarViewModel.CurrentFormData.Countries.FirstOrDefault(f => string.Equals(f.Code, "NL"));
        if (country != null)
        {
            this.SelectedCountry = new GoCountry(country.Code, country.Description);
        }
    }

    /// <summary>
    /// Applies a stored country-search result only when it names a different code than the current
    /// selection, or when nothing is selected. The matching form country becomes the selection, the
    /// Selected flags are reset so only entries with the same Description are true, and CountryCode
    /// is updated. For example, with "NL" selected and a stored result of "DE", the "DE" entry is
    /// selected and flagged, every other entry is cleared, and CountryCode becomes "DE". A stored
    /// result of "NL" changes nothing.
    /// </summary>
    private async Task LoadFromCountrySearch()
    {
        if (GoSignupTabBarViewModel.CurrentFormData == null) return;

        var result = await _temporaryDataService.LoadSelection<CountrySearchNavigationParameter>("StorageKeyCountrySearch");
        if (result == null)
            return;
          
        if (result.SelectedCountry != null)
        {
            if (this.SelectedCountry == null || result.SelectedCountry.Code != this.SelectedCountry.Code)
            {
                this.SelectedCountry = GoSignupTabBarViewModel.CurrentFormData.Countries.FirstOrDefault(f => f.Code == result.SelectedCountry.Code);

                foreach (var country in GoSignupTabBarViewModel.CurrentFormData.Countries)
                {
                    country.Selected = country.Description == this.SelectedCountry.Description;
                }

                GoSignupTabBarViewModel.CurrentFormData.CountryCode = result.SelectedCountry.Code;    // setting it here to make sure that we read out the correct information in the next steps from the tab bar view model
            }
        }
    }

    /// <summary>
    /// Fills only what is still empty, so values that were restored, searched or typed take
    /// precedence. For the country it first tries the entry flagged Selected, then the entry whose
    /// code equals CountryCode. The Country check covers a selection whose setter left Country
    /// blank.
    /// </summary>
    private void RecoverFromData()
    {
        if (GoSignupTabBarViewModel.CurrentFormData != null)
        {
            if (SelectedCountry == null)
            {
                SelectedCountry = GoSignupTabBarViewModel.CurrentFormData.Countries.FirstOrDefault(f => f.Selected);
                if (SelectedCountry == null)
                {
                   SelectedCountry = GoSignupTabBarViewModel.CurrentFormData.Countries.FirstOrDefault(f => f.Code == GoSignupTabBarViewModel.CurrentFormData.CountryCode);
                }

                if (string.IsNullOrWhiteSpace(Country))
                {
                    Country = SelectedCountry?.Description;
                }
            }

            if (string.IsNullOrEmpty(PostalCode))
            {
                PostalCode = GoSignupTabBarViewModel.CurrentFormData.PostalCode;
            }

            if (string.IsNullOrEmpty(HouseNumber))
            {
                HouseNumber = GoSignupTabBarViewModel.CurrentFormData.HouseNumber;
            }

            if (string.IsNullOrEmpty(HouseNumberSuffix))
            {
                HouseNumberSuffix = GoSignupTabBarViewModel.CurrentFormData.HouseNumberSuffix;
            }

            if (string.IsNullOrEmpty(Street))
            {
                Street = GoSignupTabBarViewModel.CurrentFormData.Street;
            }

            if (string.IsNullOrEmpty(City))
            {
                City = GoSignupTabBarViewModel.CurrentFormData.Place;
            }

        }
    }

    /// <summary>
    /// Copies only the text fields; the country code reaches the shared form data in
    /// LoadFromCountrySearch. City is stored as Place.
    /// </summary>
    private void UpdateFormData()
    {
        GoSignupTabBarViewModel.CurrentFormData.PostalCode = PostalCode;
        GoSignupTabBarViewModel.CurrentFormData.HouseNumber = HouseNumber;
        GoSignupTabBarViewModel.CurrentFormData.HouseNumberSuffix = HouseNumberSuffix;
        GoSignupTabBarViewModel.CurrentFormData.Street = Street;
        GoSignupTabBarViewModel.CurrentFormData.Place = City;
    }

    /// <summary>
    /// The message carries this view model as its sender, so the tab bar can tell which tab
    /// reported.
    /// </summary>
    private void UpdateNextButtonDisabledState(bool disabled)
    {
        _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, disabled));
    }

    private void UpdateNextButtonDisabledState()
    {
        UpdateNextButtonDisabledState(!AllowToContinue());
    }

    /// <summary>
    /// Requires a country and non-empty postal code, house number, street and city; the suffix is
    /// optional. For example, with every field filled but City set to "", this returns false and
    /// Next is published as disabled.
    /// </summary>
    private bool AllowToContinue()
    {
        return this.SelectedCountry != null &&
               !string.IsNullOrEmpty(PostalCode) &&
               !string.IsNullOrEmpty(HouseNumber) &&
               !string.IsNullOrEmpty(Street) &&
               !string.IsNullOrEmpty(City);
    }

    /// <summary>
    /// Checks every field instead of stopping at the first failure, so all errors are shown at
    /// once. The postal code format is checked only when the field is non-empty; an empty one is
    /// already blocked by AllowToContinue. For example, an invalid postal code plus an empty street
    /// gives 2 errors, marks both fields Error and returns false.
    /// </summary>
    private bool IsValidInput()
    {
        var validationErrors = 0;

        if (!string.IsNullOrEmpty(PostalCode))
        {
            var isValid = ValidationUtils.ValidatePostalCode(PostalCode) == PostalCodeValidationResult.Success;
            if (isValid == false)
            {
                validationErrors++;
                PostalCodeContentState = InputFieldContentState.Error;
            }
        }

        if (string.IsNullOrEmpty(HouseNumber))
        {
            validationErrors++;
            HouseNumberContentState = InputFieldContentState.Error;
        }

        if (string.IsNullOrEmpty(City))
        {
            validationErrors++;
            CityContentState = InputFieldContentState.Error;
        }

        if (string.IsNullOrEmpty(Street))
        {
            validationErrors++;
            StreetContentState = InputFieldContentState.Error;
        }

        return validationErrors == 0;
    }

    /// <summary>
    /// Success sends the step analytics event, with step number "9", and moves to the next tab.
    /// AlreadyRegistered shows a toast and returns home. Any other result disables Next and maps
    /// the missing-data list onto field errors.
    /// </summary>
    private async Task OnValidateRegistrationAddressSuccess(GoRegisterResultEnum goRegisterResultEnum, List<GoRegisterMissingDataEnum> missingDataEnums)
    {
        if (goRegisterResultEnum == GoRegisterResultEnum.Success)
        {
            SendAnalytics(
                   AnalyticsEvents.event_go_signup_step_address_details,
                   new Dictionary<string, object>
                   {
                       {AnalyticsEvents.parameter_step_number, 9.ToString()},
                       {AnalyticsEvents.parameter_step_name, AnalyticsComponentName}
                   });

            _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.NextStep));
        }
        else
        {
            switch (goRegisterResultEnum)
            {
                case GoRegisterResultEnum.AlreadyRegistered:
                    await AppToastService.ShowToast(_errorServerAlreadyRegisteredText, HomeSubViewModel.AnalyticsComponentName);
                    _mvxMessenger.Publish(new TabNavigationMessage(this, GoSignupTabNavigationType.BackToHome));
                    break;

                default:
                    // Next stays disabled until a later field edit republishes the state through
                    // UpdateNextButtonDisabledState.
                    _mvxMessenger.Publish(new ChangeNextButtonDisabledStateMessage(this, isNextButtonDisabled: true));

                    // With a null list, missingDataEnums?.Count > 0 evaluates to false, so a null
                    // list is handled the same way as an empty one.
                    if (missingDataEnums?.Count > 0)
                    {
                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingPostalCode))
                        {
                            this.PostalCodeContentState = InputFieldContentState.Error;
                        }

                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingHouseNumber))
                        {
                            this.HouseNumberContentState = InputFieldContentState.Error;
                        }

                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingStreetName))
                        {
                            this.StreetContentState = InputFieldContentState.Error;
                        }

                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingPlaceName))
                        {
                            this.CityContentState = InputFieldContentState.Error;
                        }

                        // MissingUnknown shows the general toast in addition to any fields already
                        // flagged above.
                        if (missingDataEnums.Contains(GoRegisterMissingDataEnum.MissingUnknown))
                        {
                            await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
                        }
                    }
                    else if (goRegisterResultEnum == GoRegisterResultEnum.InvalidPostalCode)
                    {
                        this.PostalCodeContentState = InputFieldContentState.Error;
                    }
                    else
                    {
                        await AppToastService.ShowToastForGeneralError(AnalyticsComponentName);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Passes the operation name to the shared handler so it can tell which call failed.
    /// </summary>
    private Task OnValidateRegistrationAddressError(ServiceStatus serviceStatus)
    {
        return _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus, nameof(IGoRegistrationService.ValidateRegistrationAddressAsync));
    }

    /// <summary>
    /// Runs the same lookup as leaving the postal code field.
    /// </summary>
    private Task ExecuteKeyboardDonePostcalCodeClickedAsync()
    {
        PostalCodeLookup();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Looks up an address only when the selected country's code is "NL", compared
    /// case-insensitively here unlike SetDefaultCountry. For any other country it returns without
    /// touching the field. A valid postal code with a found address fills City and Street, whose
    /// setters republish the Next state, and leaves the content state unchanged. An invalid format
    /// or a null result marks the postal code Error.
    /// </summary>
    private async void PostalCodeLookup()
    {
        if (SelectedCountry == null ||  !string.Equals("NL", SelectedCountry.Code, StringComparison.OrdinalIgnoreCase)) return;
        if(ValidationUtils.ValidatePostalCode(PostalCode) == PostalCodeValidationResult.Success) {
            var data = await _addressService.FindByPostalCodeAsync(PostalCode, SelectedCountry.Code);
            if (data != null)
            {
                City = data.City;
                Street = data.Street;
                return;
            }
        }
        PostalCodeContentState = InputFieldContentState.Error;
    }
}
