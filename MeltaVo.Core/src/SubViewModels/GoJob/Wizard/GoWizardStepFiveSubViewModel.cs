/*
 * Collects a registrant's personal and address details, checks and completes the postal code, and
 * submits a registration through GoRegistrationService. UpdateMetaData feeds in a shared
 * GoFormData that carries the country list, gender, phone, job options and optional prefill
 * values. It must run after Prepare: Prepare creates GenderOptions and _culture, which PrefillForm
 * relies on, and Prepare would otherwise reset the country lists to empty. The PostalCode setter,
 * ExecuteFinishPostalCodeCommand and the submit-result handler share two postal-code flags that
 * record which postal code error is on screen. Submission reports back through two callbacks: one
 * turns the result into toasts or per-field errors, the other handles service failures.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Extensions;
using MeltaVo.Core.Base.MvxWizards;
using MeltaVo.Core.Code.Common.Services;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Model.Address;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Services;
using MeltaVo.Core.SubViewModels.GoJob.GoJobSubViewModels;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Go;
using MeltaVo.Core.ViewModels.Go.ApplyForm;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using GoRegisterMissingDataEnum = MeltaVo.Core.Code.Go.Common.GoRegisterMissingDataEnum;
using GoRegisterResultEnum = MeltaVo.Core.Code.Go.Common.GoRegisterResultEnum;

namespace MeltaVo.Core.SubViewModels.GoJob.Wizard
{
    /// <summary>
    /// A wizard sub-view model whose error texts, flags and selection state live on the instance.
    /// Views bind to the text and error properties and subscribe to ScrollToMissingFieldWithError.
    /// </summary>
    public class GoWizardStepFiveSubViewModel : BaseSubViewModel, IMvxWizardSubViewModel
    {
        /// <summary>
        /// The analytics constants are joined with "." into event keys. For example, component,
        /// button, previous and click give "gowizardstepfive.button.previous.click".
        /// </summary>
        public const string AnalyticsComponentName = "gowizardstepfive";
        private const string AnalyticsControlTypeButton = "button";
        private const string AnalyticsControlTypeButtonApply = "buttonapply";
        private const string AnalyticsControlTypeInputField = "inputfield";
        private const string AnalyticsControlTypeClient = "client";
        private const string AnalyticsControlTypeServer = "server";
        private const string AnalyticsControlTypeLabel = "label";
        private const string AnalyticsFunctionalitySuccess = "success";
        private const string AnalyticsFunctionalityError = "error";
        private const string AnalyticsFunctionalityApply = "apply";
        private const string AnalyticsFunctionalityMany = "many";
        private const string AnalyticsFunctionalitySingle = "single";
        private const string AnalyticsFunctionalitySend = "send";
        private const string AnalyticsFunctionalityNameGoBack = "goback";
        private const string AnalyticsFunctionalityPreviousStep = "previous";
        private const string AnalyticsActionTypeClick = "click";
        private const string AnalyticsPrivacyStatement = "privacystatement";
        private const string AnalyticsFunctionalityNavigateToWeb = "navigatetoweb";

        /// <summary>
        /// Used with _culture to turn the DateTime birth date into display text. In .NET format
        /// terms, the pattern gives a day without a leading zero, the culture's full month name and
        /// a four-digit year.
        /// </summary>
        private const string _dateFormat = "d MMMM yyyy";

        /// <summary>
        /// Built in Prepare from the current language code, so date formatting through
        /// DateOfBirthDate or PrefillForm depends on Prepare having run first.
        /// </summary>
        private CultureInfo _culture;

        /// <summary>
        /// Filled by UpdateMetaData from GoFormData.Countries; Countries holds only their
        /// descriptions, for display.
        /// </summary>
        private List<GoCountry> _countryModels;
        /// <summary>
        /// The country whose Code is sent as CountryCode and used for the address lookup. The
        /// Country setter picks it by Description, or PrefillForm picks it by Code; it stays null
        /// when no description matches.
        /// </summary>
        private GoCountry _currentCountryModel;

        /// <summary>
        /// Set when the server result reported the postal code as missing, so that any later edit
        /// of PostalCode clears that message at once.
        /// </summary>
        private bool _noPostalCodeError;
        /// <summary>
        /// Set when the local NL format check failed. While it is set, each PostalCode edit is
        /// re-validated, and ExecuteSubmitCommand refuses to submit.
        /// </summary>
        private bool _invalidPostalCodeError;

        private GoFormData _formData;

        private string _firstName;
        private string _initials;
        private string _preposition;
        private bool _isLoaderVisible;
        private string _surname;
        private string _dateOfBirth;
        private string _country;
        private string _houseNumber;
        private string _houseNumberSuffix;
        private string _street;
        private string _place;
        private string _postalCode;

        private string _firstNameErrorText;
        private string _initialsErrorText;
        private string _surnameErrorText;
        private string _genderErrorText;
        private string _userTypeErrorText;
        private string _dateOfBirthErrorText;
        private string _postalCodeErrorText;
        private string _houseNumberErrorText;
        private string _streetErrorText;
        private string _placeErrorText;

        private DateTime? _dateOfBirthDate;

        private List<string> _countries;

        private List<GoApplyFormGenderModel> _genderOptions;
        private List<GoWizardUserTypeModel> _userTypeOptions;

        /// <summary>
        /// When true, the Country setter stops resolving the country model, submit skips the postal
        /// code check, and the flag is passed on to SubmitRegistrationAsync.
        /// </summary>
        private bool _isFormPrefilled;
        private bool mTermsAccepted;

        /// <summary>
        /// Raised with the missing-data value chosen after a failed validation, so a view can
        /// scroll to that field.
        /// </summary>
        public EventHandler<GoRegisterMissingDataEnum> ScrollToMissingFieldWithError;

        /// <summary>
        /// Returns true regardless of the field values; checking happens on submit instead.
        /// </summary>
        public bool IsValid => true;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// These localized strings are fetched from Text on every access rather than being cached.
        /// </summary>
        private string _genderMaleText => Text.Get("go.wizard.stepfive.gender.male", TextType.Default);
        private string _genderFemaleText => Text.Get("go.wizard.stepfive.gender.female", TextType.Default);

        private string _firstNameErrorTranslatedText => Text.Get("go.wizard.stepfive.firstname.error", TextType.Default);
        private string _initialsErrorTranslatedText => Text.Get("go.wizard.stepfive.initials.error", TextType.Default);
        private string _surnameErrorTranslatedText => Text.Get("go.wizard.stepfive.surname.error", TextType.Default);
        private string _genderErrorTranslatedText => Text.Get("go.wizard.stepfive.gender.error", TextType.Default);
        private string _userTypeErrorTranslatedText => Text.Get("go.wizard.stepfive.usertype.error", TextType.Default);
        private string _dateOfBirthErrorTranslatedText => Text.Get("go.wizard.stepfive.dateofbirth.error", TextType.Default);
        private string _postalCodeErrorTranslatedText => Text.Get("go.wizard.stepfive.postalcode.error", TextType.Default);
        private string _postalCodeIncorrectErrorTranslatedText => Text.Get("go.wizard.stepfive.postalcodeincorrect.error", TextType.Default);
        private string _houseNumberErrorTranslatedText => Text.Get("go.wizard.stepfive.housenumber.error", TextType.Default);
        private string _streetErrorTranslatedText => Text.Get("go.wizard.stepfive.street.error", TextType.Default);
        private string _placeErrorTranslatedText => Text.Get("go.wizard.stepfive.place.error", TextType.Default);

        private string _serverErrorTranslatedText => Text.Get("go.wizard.stepfive.server.error", TextType.Default);
        private string _serverInvalidPostalCodeErrorTranslatedText => Text.Get("go.wizard.stepfive.serverinvalidpostalcode.error", TextType.Default);
        private string _serverInvalidPhoneNumberErrorTranslatedText => Text.Get("go.wizard.stepfive.serverinvalidphonenumber.error", TextType.Default);
        private string _serverInvalidAgeErrorTranslatedText => Text.Get("go.wizard.stepfive.serverinvalidage.error", TextType.Default);
        private string _serverAlreadyRegisteredErrorTranslatedText => Text.Get("go.wizard.stepfive.serveralreadyregistered.error", TextType.Default);

        public string PersonalDetailsTitleText => Text.Get("go.wizard.stepfive.personaldetails.title", TextType.Default);
        public string FirstNameHintText => Text.Get("go.wizard.stepfive.firstname.hint", TextType.Default);
        public string InitialsHintText => Text.Get("go.wizard.stepfive.initials.hint", TextType.Default);
        public string PrepositionHintText => Text.Get("go.wizard.stepfive.preposition.hint", TextType.Default);
        public string SurnameHintText => Text.Get("go.wizard.stepfive.surname.hint", TextType.Default);
        public string GenderHintText => Text.Get("go.wizard.stepfive.gender.hint", TextType.Default);

        public string DateOfBirthTitleText =>
            Text.Get("go.wizard.stepfive.dateofbirth.title", TextType.Default);
        public string DateOfBirthHintText =>
            Text.Get("go.wizard.stepfive.dateofbirth.hint", TextType.Default);

        public string ContactDetailsTitleText => Text.Get("go.wizard.stepfive.contactdetails.title", TextType.Default);
        public string CountryTitleText => Text.Get("go.wizard.stepfive.country.title", TextType.Default);
        public string PostalCodeHintText => Text.Get("go.wizard.stepfive.postalcode.hint", TextType.Default);
        public string HouseNumberHintText => Text.Get("go.wizard.stepfive.housenumber.hint", TextType.Default);
        public string HouseNumberSuffixHintText => Text.Get("go.wizard.stepfive.housenumbersuffix.hint", TextType.Default);
        public string StreetHintText => Text.Get("go.wizard.stepfive.street.hint", TextType.Default);
        public string PlaceHintText => Text.Get("go.wizard.stepfive.place.hint", TextType.Default);

        public string WhichJobsTitleText => Text.Get("go.wizard.stepfive.whichjobs.title", TextType.Default);

        public string WhatExperienceTitleText => Text.Get("go.wizard.stepfive.whatexperience.title", TextType.Default);
        public string WhatExperienceHintText => Text.Get("go.wizard.stepfive.whatexperience.hint", TextType.Default);

        public string SendButtonText => Text.Get("go.wizard.stepfive.sendbutton", TextType.Default);

        public string PreviousButtonText => Text.Get("go.wizard.stepfive.button.previous.text", TextType.Default);
        public string PrivacyStatementText => Text.Get("go.wizard.agreetext.text.message", TextType.Default);
        public string PrivacyStatementUrlTitle => Text.Get("go.wizard.privacystatement.url.title.message", TextType.Default);
        public string AgreeTermsTitle => Text.Get("go.wizard.agreetext.title.message", TextType.Default);

        /// <summary>
        /// Prepare builds the selectable gender options from the translated labels, starting with
        /// nothing selected. It also starts with empty country lists, so a country picker shows
        /// nothing until UpdateMetaData supplies the real list.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            GenderOptions = new List<GoApplyFormGenderModel>
            {
                new GoApplyFormGenderModel(_genderMaleText, GoGenderEnum.Male),
                new GoApplyFormGenderModel(_genderFemaleText, GoGenderEnum.Female)
            };
            PrivacyStatementUrl = EnvironmentService.PrivacyStatementUrl;
            _countryModels = new List<GoCountry>();
            _countries = new List<string>();
            // Later used only for month names in the birth date text.
            _culture = new CultureInfo(LanguageService.CurrentLanguageCode());
        }

        #region Services
        [MvxInject]
        public IGoRegistrationService GoRegistrationService { get; set; }

        [MvxInject]
        public IAddressService AddressService { get; set; }

        #endregion

        #region Commands
        /// <summary>
        /// Each of these getters builds a new command instance on every read.
        /// </summary>
        public IMvxAsyncCommand SubmitCommand => new MvxAsyncCommand(ExecuteSubmitCommand);

        public IMvxAsyncCommand FinishPostalCodeCommand => new MvxAsyncCommand(ExecuteFinishPostalCodeCommand);

        /// <summary>
        /// ExecuteGenderChangedCommand is synchronous; awaiting a completed task only fits it into
        /// the async command signature.
        /// </summary>
        public IMvxAsyncCommand<GoGenderEnum> GenderChangedCommand => new MvxAsyncCommand<GoGenderEnum>(async (gender) =>
        {
            ExecuteGenderChangedCommand(gender);
            await Task.CompletedTask;
        });

        public IMvxAsyncCommand PreviousPageCommand => new MvxAsyncCommand(async () => { await OpenPreviousPage(); });

        public IMvxAsyncCommand ExecutePrivacyStatementClickedCommand =>
            new MvxAsyncCommand(PrivacyStatementClicked);

        #endregion

        /// <summary>
        /// Each flag is derived from its error text, which is why every error-text setter raises
        /// both the text and the matching Has flag.
        /// </summary>
        public bool HasFirstNameError => !string.IsNullOrEmpty(FirstNameErrorText);
        public bool HasInitialsError => !string.IsNullOrEmpty(InitialsErrorText);
        public bool HasSurnameError => !string.IsNullOrEmpty(SurnameErrorText);
        public bool HasGenderError => !string.IsNullOrEmpty(GenderErrorText);
        public bool HasUserTypeError => !string.IsNullOrEmpty(_userTypeErrorText);
        public bool HasDateOfBirthError => !string.IsNullOrEmpty(DateOfBirthErrorText);
        public bool HasPostalCodeError => !string.IsNullOrEmpty(PostalCodeErrorText);
        public bool HasHouseNumberError => !string.IsNullOrEmpty(HouseNumberErrorText);
        public bool HasStreetError => !string.IsNullOrEmpty(StreetErrorText);
        public bool HasPlaceError => !string.IsNullOrEmpty(PlaceErrorText);
        public string PrivacyStatementUrl { get; private set; }

        #region Binding properties

        public GoFormData GoFormData
        {
            get => _formData;
            set
            {
                _formData = value;
                RaisePropertyChanged(() => GoFormData);
            }
        }

        /// <summary>
        /// Setting any of these input values clears the matching error text, so typing removes a
        /// server-reported message. Prefilling through these setters clears the error texts too.
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                RaisePropertyChanged(() => FirstName);

                FirstNameErrorText = string.Empty;
            }
        }

        public string Initials
        {
            get { return _initials; }
            set
            {
                _initials = value;
                RaisePropertyChanged(() => Initials);
                InitialsErrorText = string.Empty;
            }
        }

        public string Preposition
        {
            get { return _preposition; }
            set
            {
                _preposition = value;
                RaisePropertyChanged(() => Preposition);
            }
        }

        public bool IsLoaderVisible
        {
            get => _isLoaderVisible;
            set => SetProperty(ref _isLoaderVisible, value);
        }

        public string Surname
        {
            get { return _surname; }
            set
            {
                _surname = value;
                RaisePropertyChanged(() => Surname);

                SurnameErrorText = string.Empty;
            }
        }

        public string DateOfBirth
        {
            get { return _dateOfBirth; }
            set
            {
                _dateOfBirth = value;
                RaisePropertyChanged(() => DateOfBirth);
                DateOfBirthErrorText = string.Empty;
            }
        }

        /// <summary>
        /// The model is resolved by matching Description only while the form is not prefilled. When
        /// it is prefilled, PrefillForm assigns _currentCountryModel directly, including a
        /// synthetic model whose description is not in the list. A value that matches no
        /// description leaves the model null, so CountryCode is sent as null and the postal code
        /// lookup is skipped.
        /// </summary>
        public string Country
        {
            get { return _country; }
            set
            {
                _country = value;

                if (!IsFormPrefilled)
                {
                    _currentCountryModel = _countryModels.FirstOrDefault(x => x.Description == value);
                }

                RaisePropertyChanged(() => Country);
            }
        }

        public string HouseNumber
        {
            get { return _houseNumber; }
            set
            {
                _houseNumber = value;
                RaisePropertyChanged(() => HouseNumber);

                HouseNumberErrorText = string.Empty;
            }
        }

        public string HouseNumberSuffix
        {
            get { return _houseNumberSuffix; }
            set
            {
                _houseNumberSuffix = value;
                RaisePropertyChanged(() => HouseNumberSuffix);
            }
        }

        public string Street
        {
            get { return _street; }
            set
            {
                _street = value;
                RaisePropertyChanged(() => Street);

                StreetErrorText = string.Empty;
            }
        }

        public string Place
        {
            get { return _place; }
            set
            {
                _place = value;
                RaisePropertyChanged(() => Place);
                PlaceErrorText = string.Empty;
            }
        }

        /// <summary>
        /// This setter only acts when a postal code error is visible. A "missing" error disappears
        /// on the first edit, even an empty one. An "incorrect" error is re-checked on every edit
        /// and cleared once ValidatePostalCode returns anything other than Invalid.
        /// </summary>
        public string PostalCode
        {
            get { return _postalCode; }
            set
            {
                _postalCode = value;
                RaisePropertyChanged(() => PostalCode);

                if (HasPostalCodeError)
                {
                    if (_noPostalCodeError)
                    {
                        PostalCodeErrorText = string.Empty;
                        _noPostalCodeError = false;
                    }
                    else if (_invalidPostalCodeError)
                    {
                        // The value is re-checked with ValidatePostalCode on every change, without
                        // looking at the selected country, and the incorrect-format text stays
                        // while the result is Invalid.
                        var result = ValidationUtils.ValidatePostalCode(value);

                        if (result == PostalCodeValidationResult.Invalid)
                        {
                            PostalCodeErrorText = _postalCodeIncorrectErrorTranslatedText;
                        }
                        else
                        {
                            PostalCodeErrorText = string.Empty;
                            _invalidPostalCodeError = false;
                        }
                    }
                }
            }
        }

        public string FirstNameErrorText
        {
            get { return _firstNameErrorText; }
            set
            {
                _firstNameErrorText = value;
                RaisePropertyChanged(() => FirstNameErrorText);
                RaisePropertyChanged(() => HasFirstNameError);
            }
        }

        public string InitialsErrorText
        {
            get { return _initialsErrorText; }
            set
            {
                _initialsErrorText = value;
                RaisePropertyChanged(() => InitialsErrorText);
                RaisePropertyChanged(() => HasInitialsError);
            }
        }

        public string SurnameErrorText
        {
            get { return _surnameErrorText; }
            set
            {
                _surnameErrorText = value;
                RaisePropertyChanged(() => SurnameErrorText);
                RaisePropertyChanged(() => HasSurnameError);
            }
        }

        public string GenderErrorText
        {
            get { return _genderErrorText; }
            set
            {
                _genderErrorText = value;
                RaisePropertyChanged(() => GenderErrorText);
                RaisePropertyChanged(() => HasGenderError);
            }
        }

        public string UserTypeErrorText
        {
            get { return _userTypeErrorText; }
            set
            {
                _userTypeErrorText = value;
                RaisePropertyChanged(() => UserTypeErrorText);
                RaisePropertyChanged(() => HasUserTypeError);
            }
        }

        public string DateOfBirthErrorText
        {
            get { return _dateOfBirthErrorText; }
            set
            {
                _dateOfBirthErrorText = value;
                RaisePropertyChanged(() => DateOfBirthErrorText);
                RaisePropertyChanged(() => HasDateOfBirthError);
            }
        }

        public string PostalCodeErrorText
        {
            get { return _postalCodeErrorText; }
            set
            {
                _postalCodeErrorText = value;
                RaisePropertyChanged(() => PostalCodeErrorText);
                RaisePropertyChanged(() => HasPostalCodeError);
            }
        }

        public string HouseNumberErrorText
        {
            get { return _houseNumberErrorText; }
            set
            {
                _houseNumberErrorText = value;
                RaisePropertyChanged(() => HouseNumberErrorText);
                RaisePropertyChanged(() => HasHouseNumberError);
            }
        }

        public string StreetErrorText
        {
            get { return _streetErrorText; }
            set
            {
                _streetErrorText = value;
                RaisePropertyChanged(() => StreetErrorText);
                RaisePropertyChanged(() => HasStreetError);
            }
        }

        public string PlaceErrorText
        {
            get { return _placeErrorText; }
            set
            {
                _placeErrorText = value;
                RaisePropertyChanged(() => PlaceErrorText);
                RaisePropertyChanged(() => HasPlaceError);
            }
        }

        /// <summary>
        /// A non-null value also writes the formatted DateOfBirth text, which in turn clears the
        /// date of birth error. Setting null leaves the previous text unchanged.
        /// </summary>
        public DateTime? DateOfBirthDate
        {
            get { return _dateOfBirthDate; }
            set
            {
                _dateOfBirthDate = value;
                RaisePropertyChanged(() => DateOfBirthDate);

                // The DateTime is the value submitted as DateOfBirth; the string only serves
                // display.
                if (value.HasValue)
                {
                    DateOfBirth = value.Value.Convert(_dateFormat, _culture);
                }
            }
        }

        public List<string> Countries
        {
            get { return _countries; }
            set
            {
                _countries = value;
                RaisePropertyChanged(() => Countries);
            }
        }

        public List<GoApplyFormGenderModel> GenderOptions
        {
            get { return _genderOptions; }
            set
            {
                _genderOptions = value;
                RaisePropertyChanged(() => GenderOptions);
            }
        }

        public List<GoWizardUserTypeModel> UserTypeOptions
        {
            get { return _userTypeOptions; }
            set
            {
                _userTypeOptions = value;
                RaisePropertyChanged(() => UserTypeOptions);
            }
        }

        public bool IsFormPrefilled
        {
            get { return _isFormPrefilled; }
            set
            {
                _isFormPrefilled = value;
                RaisePropertyChanged(() => IsFormPrefilled);
            }
        }

        /// <summary>
        /// A bindable flag; the submit path does not read it.
        /// </summary>
        public bool TermsAccepted
        {
            get => mTermsAccepted;
            set
            {
                mTermsAccepted = value;
                RaisePropertyChanged(() => TermsAccepted);
            }
        }

        #endregion

        /// <summary>
        /// Logs the key "gowizardstepfive.label.navigatetoweb.click.privacystatement" and then
        /// opens the privacy URL. If BrowserUtils reports that the page could not be opened, the
        /// general service error handling is invoked with the Error status and this method's name.
        /// </summary>
        private async Task PrivacyStatementClicked()
        {
            AnalyticsService.Send(
                string.Join(".",
                    AnalyticsComponentName,
                    AnalyticsControlTypeLabel,
                    AnalyticsFunctionalityNavigateToWeb,
                    AnalyticsActionTypeClick,
                    AnalyticsPrivacyStatement));

            var success = await BrowserUtils.OpenAsync(PrivacyStatementUrl, AnalyticsPrivacyStatement);
            if (!success)
            {
                await ServiceErrorHandlingService.HandleErrorServiceResponse(ServiceStatus.Error, nameof(PrivacyStatementClicked));
            }
        }

        /// <summary>
        /// For a form that is not prefilled, the postal code step runs first. It may fill Street
        /// and Place before the payload is built. If it leaves the invalid-format flag set,
        /// submission stops with a scroll to the postal code and a toast, before the loader is
        /// shown. Because that step returns early while an error is visible, a flag set by an
        /// earlier attempt also blocks submission until an edit clears it.
        /// </summary>
        private async Task ExecuteSubmitCommand()
        {
            if (!IsFormPrefilled)
            {
                await ExecuteFinishPostalCodeCommand();

                if (_invalidPostalCodeError)
                {
                    RaiseScrollToMissingFieldWithError(GoRegisterMissingDataEnum.MissingPostalCode);
                    AppInteraction.PopTextLong(_serverInvalidPostalCodeErrorTranslatedText);

                    return;
                }
            }

            // The loader is hidden again in HandleSubmitSuccess; the failure path hands off to
            // HideOverlayLoaderAndHandleServiceError.
            IsLoaderVisible = true;

            // Reads the backing fields. Gender, phone and job options come from _formData, so
            // UpdateMetaData must have supplied a non-null GoFormData, or this line throws.
            var registrationData = new RegistrationData
            {
                FirstName = _firstName,
                Initials = _initials,
                Insertion = _preposition,
                Surname = _surname,
                Gender = _formData.Gender,
                DateOfBirth = _dateOfBirthDate,
                Phone = _formData.PhoneNumber,
                CountryCode = _currentCountryModel?.Code,
                PostalCode = _postalCode,
                HouseNumber = _houseNumber,
                HouseNumberSuffix = _houseNumberSuffix,
                Street = _street,
                City = _place,
                JobOptions = _formData.JobOptions,
            };
            // The service reports a result enum plus the missing fields to HandleSubmitSuccess, or
            // a ServiceStatus to HandleSubmitFailure.
            await GoRegistrationService.SubmitRegistrationAsync(registrationData,
                    HandleSubmitSuccess,
                    HandleSubmitFailure,
                    IsFormPrefilled);
        }

        /// <summary>
        /// Runs when the service answered. Only Success navigates, clearing the stack, to the
        /// waiting screen. The five listed rejection results each show a toast. Any other result is
        /// read as a list of missing fields.
        /// </summary>
        private async Task HandleSubmitSuccess(GoRegisterResultEnum result,
            List<GoRegisterMissingDataEnum> missingFields)
        {
            IsLoaderVisible = false;

            if (result == GoRegisterResultEnum.Success)
            {
                AnalyticsService.Send(
                    string.Join(".",
                        AnalyticsComponentName,
                        AnalyticsControlTypeButtonApply,
                        AnalyticsFunctionalitySend,
                        AnalyticsFunctionalitySuccess));
                await NavigationService.CleanNavigate<GoWaitingSubViewModel>();
            }
            else if (result == GoRegisterResultEnum.AlreadyRegistered)
            {
                AppInteraction.PopTextLong(_serverAlreadyRegisteredErrorTranslatedText);
            }
            else if (result == GoRegisterResultEnum.InvalidPhoneNumber)
            {
                AppInteraction.PopTextLong(_serverInvalidPhoneNumberErrorTranslatedText);
            }
            else if (result == GoRegisterResultEnum.InvalidPostalCode)
            {
                AppInteraction.PopTextLong(_serverInvalidPostalCodeErrorTranslatedText);
            }
            else if (result == GoRegisterResultEnum.InvalidAge)
            {
                AppInteraction.PopTextLong(_serverInvalidAgeErrorTranslatedText);
            }
            else if (result == GoRegisterResultEnum.Error)
            {
                AppInteraction.PopTextLong(_serverErrorTranslatedText);
            }
            else
            {
                // Each field's error is set or cleared from the list, so errors left over from a
                // previous attempt vanish. MissingStudent maps to the user type error.
                FirstNameErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingFirstName)
                    ? _firstNameErrorTranslatedText
                    : string.Empty;
                InitialsErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingInitials)
                    ? _initialsErrorTranslatedText
                    : string.Empty;
                SurnameErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingSurname)
                    ? _surnameErrorTranslatedText
                    : string.Empty;
                GenderErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingGender)
                    ? _genderErrorTranslatedText
                    : string.Empty;
                UserTypeErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingStudent)
                    ? _userTypeErrorTranslatedText
                    : string.Empty;
                DateOfBirthErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingDateOfBirth)
                    ? _dateOfBirthErrorTranslatedText
                    : string.Empty;
                HouseNumberErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingHouseNumber)
                    ? _houseNumberErrorTranslatedText
                    : string.Empty;
                StreetErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingStreetName)
                    ? _streetErrorTranslatedText
                    : string.Empty;
                PlaceErrorText = missingFields.Contains(GoRegisterMissingDataEnum.MissingPlaceName)
                    ? _placeErrorTranslatedText
                    : string.Empty;

                // Marks the message as the "missing" kind, so the PostalCode setter drops it on
                // the next edit instead of re-validating.
                if (missingFields.Contains(GoRegisterMissingDataEnum.MissingPostalCode))
                {
                    PostalCodeErrorText = _postalCodeErrorTranslatedText;
                    _noPostalCodeError = true;
                    _invalidPostalCodeError = false;
                }
                else
                {
                    PostalCodeErrorText = string.Empty;
                }

                // Ordering by the enum's numeric value picks the lowest-valued missing field to
                // scroll to. This branch expects at least one entry, because First throws on an
                // empty sequence.
                var highestMissingField = missingFields
                    .OrderBy(x => x)
                    .First();

                RaiseScrollToMissingFieldWithError(highestMissingField);
                // Passing false selects the client-labelled analytics keys.
                SendAnalyticsForMissingFields(missingFields, false);
            }
        }

        /// <summary>
        /// Failure callback from SubmitRegistrationAsync for service-level problems, as opposed to
        /// rejected data.
        /// </summary>
        private async Task HandleSubmitFailure(ServiceStatus status)
        {
            await HideOverlayLoaderAndHandleServiceError(status);
        }

        /// <summary>
        /// Runs on postal code completion and before submit. It does nothing while the code is
        /// empty, while any postal code error is shown, or while no country code is known. The NL
        /// format check runs only for the NL country code. The address lookup runs for every
        /// country and even after a failed NL check.
        /// </summary>
        private async Task ExecuteFinishPostalCodeCommand()
        {
            if (string.IsNullOrEmpty(PostalCode) ||
                HasPostalCodeError ||
                string.IsNullOrEmpty(_currentCountryModel?.Code))
            {
                return;
            }

            // On success both flags are reset. On failure the incorrect-format text is shown and
            // the invalid flag is set, which makes the PostalCode setter re-validate on each edit.
            if (_currentCountryModel.Code == "NL")
            {
                var validationResult = ValidationUtils.ValidatePostalCode(PostalCode);
                if (validationResult == PostalCodeValidationResult.Success)
                {
                    PostalCodeErrorText = string.Empty;
                    _invalidPostalCodeError = false;
                    _noPostalCodeError = false;
                }
                else
                {
                    PostalCodeErrorText = _postalCodeIncorrectErrorTranslatedText;
                    _invalidPostalCodeError = true;
                    _noPostalCodeError = false;
                }
            }

            // The postal code is trimmed for the lookup only; for example " 1234AB " is sent as
            // "1234AB", while PostalCode keeps its spaces.
            var address = await AddressService?.FindByPostalCodeAsync(PostalCode.Trim(), _currentCountryModel?.Code);

            // A null address leaves Street and Place untouched.
            if (address == null)
            {
                return;
            }

            // Only non-empty values overwrite what the user typed, and writing through the setters
            // also clears any street or place error.
            if (!string.IsNullOrEmpty(address.Street))
            {
                Street = address.Street;
            }

            if (!string.IsNullOrEmpty(address.City))
            {
                Place = address.City;
            }
        }

        /// <summary>
        /// Writes the choice into the shared GoFormData, which is where submit reads the gender
        /// from. It then flags only the matching option as selected. GoFormData must already be
        /// set.
        /// </summary>
        private void ExecuteGenderChangedCommand(GoGenderEnum genderEnum)
        {
            GoFormData.Gender = genderEnum;

            foreach (var genderModel in GenderOptions)
            {
                if (genderModel.Gender == GoFormData.Gender)
                {
                    genderModel.Selected = true;
                }
                else
                {
                    genderModel.Selected = false;
                }
            }

            GenderErrorText = string.Empty;

            RaisePropertyChanged(() => HasGenderError);
        }

        /// <summary>
        /// The previous-step analytics event is awaited before the GoFormDataChangedMessage is
        /// published. The message carries _formData, which holds values such as gender written
        /// there directly. The typed text fields are kept only in this class's own fields. If no
        /// messenger resolves, the publish is skipped and the wizard still goes back.
        /// </summary>
        private async Task OpenPreviousPage()
        {
            var analyticsKey = string.Join(".",
                AnalyticsComponentName,
                AnalyticsControlTypeButton,
                AnalyticsFunctionalityPreviousStep,
                AnalyticsActionTypeClick);
            await AnalyticsService.SendAsync(analyticsKey);

            DependencyUtils.Resolve<IMvxMessenger>()?.Publish(
                new GoFormDataChangedMessage(this, _formData)
            );
            RaiseGoBack();
        }

        /// <summary>
        /// Does nothing when no view has subscribed.
        /// </summary>
        private void RaiseScrollToMissingFieldWithError(GoRegisterMissingDataEnum highestMissingField)
        {
            ScrollToMissingFieldWithError?.Invoke(this, highestMissingField);
        }

        /// <summary>
        /// A null or empty list sends nothing. More than one field sends a "many" key. A single
        /// field sends a "single" key with an override label made from the lowercased enum name:
        /// MissingSurname, for example, gives "missingsurname" under
        /// "gowizardstepfive.buttonapply.client.error.single". The flag only switches the key
        /// between server and client.
        /// </summary>
        private void SendAnalyticsForMissingFields(List<GoRegisterMissingDataEnum> missingFields,
            bool errorReturnedFromServer)
        {
            if (missingFields == null || missingFields.Count == 0)
            {
                return;
            }

            if (errorReturnedFromServer)
            {
                if (missingFields.Count > 1)
                {
                    AnalyticsService.Send(
                        string.Join(".",
                            AnalyticsComponentName,
                            AnalyticsControlTypeButtonApply,
                            AnalyticsControlTypeServer,
                            AnalyticsFunctionalityError,
                            AnalyticsFunctionalityMany));
                }
                else
                {
                    var analyticsKey = string.Join(".",
                        AnalyticsComponentName,
                        AnalyticsControlTypeButtonApply,
                        AnalyticsControlTypeServer,
                        AnalyticsFunctionalityError,
                        AnalyticsFunctionalitySingle);
                    var value = new AnalyticsOverrideDictionary
                    {
                        { "override.label", missingFields[0].ToString().ToLower() }
                    };
                    AnalyticsService.Send(analyticsKey, value);
                }
            }
            else
            {
                if (missingFields.Count > 1)
                {
                    AnalyticsService.Send(
                        string.Join(".",
                            AnalyticsComponentName,
                            AnalyticsControlTypeButtonApply,
                            AnalyticsControlTypeClient,
                            AnalyticsFunctionalityError,
                            AnalyticsFunctionalityMany));
                }
                else
                {
                    var analyticsKey = string.Join(".",
                        AnalyticsComponentName,
                        AnalyticsControlTypeButtonApply,
                        AnalyticsControlTypeClient,
                        AnalyticsFunctionalityError,
                        AnalyticsFunctionalitySingle);
                    var value = new AnalyticsOverrideDictionary
                    {
                        { "override.label", missingFields[0].ToString().ToLower() }
                    };
                    AnalyticsService.Send(analyticsKey, value);
                }
            }
        }

        /// <summary>
        /// For a prefilled form, the values are copied through the property setters, which also
        /// clears their error texts. For any other form, only a non-empty postal code is carried
        /// over.
        /// </summary>
        private void PrefillForm(GoFormData formData)
        {
            if (formData == null)
            {
                return;
            }

            if (formData.FormIsPrefilled)
            {
                FirstName = formData.FirstName;
                Initials = formData.Initials;
                Preposition = formData.Preposition;
                Surname = formData.Surname;

                // The Select mutates the existing option objects to deselect them, and ToList
                // assigns a new list so the GenderOptions setter raises a change. GenderOptions
                // must already exist from Prepare.
                GenderOptions = GenderOptions
                    .Select(x => { x.Selected = false; return x; })
                    .ToList();
                var prefilledGenderOption =
                    GenderOptions.FirstOrDefault(x => x.Gender == formData.Gender);
                if (prefilledGenderOption != null)
                {
                    prefilledGenderOption.Selected = true;
                }

                // The field is written directly instead of DateOfBirthDate, so no DateOfBirthDate
                // change is raised; only the display text updates.
                if (formData.DateOfBirthDateTime.HasValue)
                {
                    DateOfBirth = formData.DateOfBirthDateTime.Value.Convert(_dateFormat, _culture);
                    _dateOfBirthDate = formData.DateOfBirthDateTime;
                }

                // The country is matched by code. An unknown code gets a synthetic model built
                // from the code alone, so the raw code is displayed and sent. An empty code leaves
                // the country as it was.
                if (_countryModels != null && !string.IsNullOrEmpty(formData.CountryCode))
                {
                    var country = _countryModels.Find(x => x.Code == formData.CountryCode);

                    if (country != null)
                    {
                        // IsFormPrefilled is still false during the first prefill, so this setter
                        // resolves by description first. The assignment on the next line then sets
                        // the intended model.
                        Country = country.Description;
                        _currentCountryModel = country;
                    }
                    else
                    {
                        Country = formData.CountryCode;
                        _currentCountryModel = new GoCountry(formData.CountryCode, formData.CountryCode);
                    }
                }

                PostalCode = formData.PostalCode;
                HouseNumber = formData.HouseNumber;
                HouseNumberSuffix = formData.HouseNumberSuffix;
                Street = formData.Street;
                Place = formData.Place;

                // Set last, so the setters above still behave as for normal input. From here on,
                // the Country setter stops resolving models and submit skips the postal code
                // check.
                IsFormPrefilled = formData.FormIsPrefilled;

                // Re-raised because the Selected flags changed on option objects after the list
                // was assigned.
                RaisePropertyChanged(() => GenderOptions);
                RaisePropertyChanged(() => UserTypeOptions);
            }
            else
            {
                if (!string.IsNullOrEmpty(formData.PostalCode))
                {
                    PostalCode = formData.PostalCode;
                }
            }
        }

        /// <summary>
        /// The entry point that supplies data. A null argument is ignored. The country models and
        /// their descriptions are stored before PrefillForm runs, because the prefill looks
        /// countries up by code. goFormData.Countries must be non-null for the Select.
        /// </summary>
        public void UpdateMetaData(GoFormData goFormData)
        {
            if (goFormData == null)
            {
                return;
            }

            GoFormData = goFormData;

            _countryModels = goFormData.Countries;
            Countries = goFormData.Countries
                .Select(x => x.Description)
                .ToList();

            PrefillForm(goFormData);
        }
    }
}
