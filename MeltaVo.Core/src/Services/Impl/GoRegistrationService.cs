/*
 * Handles the GO job registration flow against the mobile REST API. It reads and caches the
 * registration status, loads the form metadata, checks job availability by postal code, subscribes
 * users to a mail list, submits the registration, and activates, deactivates or quits the user.
 * The registration status stored in GoRegistrationRepository is the shared state.
 * GetRegistrationStatusAsync reads it and fetches from the server only when nothing is stored.
 * Submit, activate, deactivate and quit write a new local status after the server reports success.
 * Sync refreshes the status from the server only while it is Wait. Most public methods report
 * results through onSuccess/onFailure callbacks rather than return values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Go;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Services.Rest.Responses.Go;
using MeltaVo.Core.SubViewModels.GoJob.GoSettingsPopups;
using MeltaVo.Core.Utils;
using GoRegisterMissingDataEnum = MeltaVo.Core.Code.Go.Common.GoRegisterMissingDataEnum;
using GoRegisterResultEnum = MeltaVo.Core.Code.Go.Common.GoRegisterResultEnum;
using ValidateAvailabilityStatus = MeltaVo.Core.Code.Go.Common.ValidateAvailabilityStatus;
using RegistrationStatusEnum = MeltaVo.Core.Code.Go.Common.RegistrationStatusEnum;
using GoStatus = MeltaVo.Core.Code.Go.Common.GoStatus;
using GoJobOptionJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobOptionJson;
using GoRegistrationMetadataJson = MeltaVo.Core.Services.Rest.Model.Go.GoRegistrationMetadataJson;
using GoJobCountryJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobCountryJson;
using GoJobExperienceJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobExperienceJson;
using GoJobEducationJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobEducationJson;
using GoRegistrationEmployeeJson = MeltaVo.Core.Services.Rest.Model.Go.GoRegistrationEmployeeJson;
using GoAddressJson = MeltaVo.Core.Services.Rest.Model.Go.GoAddressJson;
using GoWorkExperienceJson = MeltaVo.Core.Services.Rest.Model.Go.GoWorkExperienceJson;

namespace MeltaVo.Core.Services.Impl
{
    using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
    /// <summary>
    /// Its dependencies are set by MvvmCross property injection rather than the constructor, so
    /// they are only available after the container has built the instance. As an IPullSyncable it
    /// takes part in pull syncing through Sync.
    /// </summary>
    public class GoRegistrationService : IGoRegistrationService, IPullSyncable
    {
        /// <summary>
        /// dateFormat formats the date of birth sent in CreatePerson. dateTimeFormat formats the
        /// local timestamp stored after a successful submit, activate, deactivate or quit.
        /// </summary>
        private const string dateFormat = "yyyy-MM-dd";
        private const string dateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// These are relative resource paths handed to MobileApiService. Status and profile are
        /// read with GET; every other resource here is called with POST.
        /// </summary>
        private const string GetRegistrationStatusResource = "student/registration/status";
        private const string RegisterResource = "student/registration/register";
        private const string GetRegistrationMetadataResource = "student/registration/metadata";
        private const string ActivateUserResource = "student/activateUser";
        private const string DeactivateUserResource = "student/deactivateUser";
        private const string QuitUserResource = "student/quitUser";
        private const string GetProfileResource = "student/profile";
        private const string MailListResource = "student/registration/mailList";
        private const string ValidateAvailabilityResource = "student/registration/validateAvailability";

        /// <summary>
        /// Filled by injection. LanguageService is later overwritten with a freshly resolved
        /// instance in GetLanguageTypeAsync.
        /// </summary>
        [MvxInject]
        public IGoRegistrationRepository GoRegistrationRepository { get; set; }
        [MvxInject]
        public IUserRepository UserRepository { get; set; }
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }
        [MvxInject]
        public IEnvironmentService EnvironmentService { get; set; }
        [MvxInject]
        public ILanguageService LanguageService { get; set; }

        /// <summary>
        /// Returns true on every path that completes, so this service never reports a failed sync.
        /// It only contacts the server when both GO feature flags are on, a fully registered user
        /// exists, and the known status is Wait, meaning a registration is pending review.
        /// </summary>
        public async Task<bool> Sync()
        {
            // With either GO feature switched off, nothing is read or fetched at all.
            if (!EnvironmentService.GoJobsEnabled || !EnvironmentService.GoJobsRegistrationEnabled)
            {
                return true;
            }

            // Without a fully registered user there is no account to ask about, so the server is
            // not called.
            if (!DependencyUtils.Resolve<IUserService>().HasFullyRegisteredUser())
            {
                return true;
            }

            // If nothing is stored yet, this call can itself fetch from the server with fromSync
            // false before the Wait check below runs.
            GoRegistrationStatus currentRegistrationStatus = await GetRegistrationStatusAsync();
            // Approved, deactivated and no-registration states are not polled by sync; only a
            // pending registration is refreshed.
            if (currentRegistrationStatus == null || currentRegistrationStatus.Status != RegistrationStatusEnum.Wait)
            {
                return true;
            }

            // Passing true means an InvalidToken response here also stops the background service.
            await UpdateRegistrationStatusAsync(true);

            return true;
        }

        /// <summary>
        /// Never returns null on the shown paths. Both the not-registered branch and the final
        /// fallback create a NoOpenRegistration status.
        /// </summary>
        public async Task<GoRegistrationStatus> GetRegistrationStatusAsync()
        {
            if (!DependencyUtils.Resolve<IUserService>().HasFullyRegisteredUser())
            {
                 //not logged in, so not GO!
                return new GoRegistrationStatus
                {
                    Status = RegistrationStatusEnum.NoOpenRegistration
                };
            }

            // The locally stored status is tried first, so the server is only contacted when
            // nothing has been stored yet.
            GoRegistrationStatus status = await GoRegistrationRepository.GetGoRegistrationStatusAsync();

            // if we don't have a status at all, then make rest call to see if we have one yet
            if (status == null)
            {
                // fromSync is false, so an InvalidToken response here leaves the background
                // service running. If the call fails, nothing is stored and the second read below
                // also yields null.
                await UpdateRegistrationStatusAsync(fromSync: false);

                // try to get it again, this time gotten from api
                status = await GoRegistrationRepository.GetGoRegistrationStatusAsync();
            }

            // if still not set, then set status to none, because there is no status for this user sofar
            if (status == null)
                status = new GoRegistrationStatus() { Status = RegistrationStatusEnum.NoOpenRegistration };

            // The returned status comes from the repository, or is a new NoOpenRegistration object
            // that is not saved.
            return status;
        }

        /// <summary>
        /// Fetches the server status and stores it. When the stored value actually changes, it also
        /// updates the user's IsGo flag and broadcasts a change message. Failures other than
        /// InvalidToken during sync are ignored.
        /// </summary>
        private async Task UpdateRegistrationStatusAsync(bool fromSync)
        {
            // Uses GET with no request body; the server identifies the user from the call itself.
            DataServiceResult<GoRegistrationStatusResponse> result = await MobileApiService.ExecuteGetAsync<GoRegistrationStatusResponse>(GetRegistrationStatusResource);

            if (result.Status == ServiceStatus.Success)
            {
                // The status text is turned into the enum with NoOpenRegistration as the fallback
                // value, and the registration date is copied as given. The null-conditional chain
                // means missing Data or status reaches the conversion as null instead of throwing.
                GoRegistrationStatus goRegistrationStatus = new GoRegistrationStatus
                {
                    Status = (result.Data?.status?.registrationStatus).ToEnumFromDescription(RegistrationStatusEnum.NoOpenRegistration),
                    Date = result.Data?.status?.registrationDate
                };

                // The repository reports whether the stored status changed. Repeated polls that
                // return the same status therefore leave the user untouched and publish nothing.
                bool changed = await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);

                if (changed)
                {
                    User currentUser = await UserRepository.GetUserAsync();
                    // IsGo is true only for Approved. Any other status, including Wait or
                    // Deactivated, sets it to false.
                    currentUser.IsGo = goRegistrationStatus.Status == RegistrationStatusEnum.Approved;
                    await UserRepository.UpdateAsync(currentUser);
                    // The messenger is resolved at publish time. If none resolves, the
                    // null-conditional skips the publish.
                    DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxGoRegistrationStatusChangedMessage(this));
                }
            }
            else if ((result.Status == ServiceStatus.InvalidToken) && fromSync)
            {
                // An invalid token during sync stops background work, so later sync rounds do not
                // keep calling the server with the same token.
                DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();
            }
        }

        /// <summary>
        /// Loads the registration form metadata in the user's language, maps it to GoFormData and
        /// passes it to onSuccess. Any non-success status is passed to onFailure.
        /// </summary>
        public async Task GetRegistrationMetadata(Func<GoFormData, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // The language enum is sent as its description text, taken from the value
            // GetLanguageTypeAsync picks.
            GoRegistrationMetadataRequest request = new GoRegistrationMetadataRequest
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await MobileApiService.ExecutePostAsync<GoRegistrationMetadataResponse>(GetRegistrationMetadataResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                // Reads result.Data.metadata directly on success, with no null-conditional as in
                // UpdateRegistrationStatusAsync.
                GoFormData formData = Map(result.Data.metadata);
                await onSuccess?.Invoke(formData);
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Sends the selected job options with the postal code to ask which are available. It
        /// writes each option's IsAvailable back into the same goFormData instance the caller
        /// passed in, then hands that instance to onSuccess.
        /// </summary>
        public async Task ValidateAvailability(GoFormData goFormData, Func<ValidateAvailabilityStatus, GoFormData, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // Requires at least one job option in the form. Whether any of them is selected is not
            // checked here, so a request with an empty jobOptions list can still be sent.
            if ((goFormData == null || goFormData.JobOptions == null) || goFormData.JobOptions.Count == 0)
            {
                onFailure?.Invoke(ServiceStatus.Error);
                return;
            }

            GoValidateAvailabilityRequest request = CreateGoValidateAvailabilityRequest(goFormData);

            var result = await MobileApiService.ExecutePostAsync<GoValidateAvailabilityResponse>(ValidateAvailabilityResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                // Returns null when the response data is missing or matching fails. In that case
                // onFailure receives result.Status, which is Success on this branch.
                GoFormData response = UpdateGoFormDataWithJobAvailabilityInfo(goFormData, result.Data);

                if (response == null)
                {
                    await onFailure?.Invoke(result.Status);
                }
                else
                {
                    // The overall availability status is parsed separately from the per-option
                    // results, with Error as the fallback value.
                    ValidateAvailabilityStatus validateAvailabilityStatus = result.Data.status.ToEnumFromDescription(ValidateAvailabilityStatus.Error);
                    await onSuccess?.Invoke(validateAvailabilityStatus, response);
                }
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Subscribes the given email to a mail list for the job options the user wanted but that
        /// are not available at PostalCodeForLocationCheck. It needs at least one job option and a
        /// non-empty email.
        /// </summary>
        public async Task SubscribeUserToMailList(GoFormData goFormData, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            if ((goFormData == null || goFormData.JobOptions == null || goFormData.JobOptions.Count == 0)
                || string.IsNullOrEmpty(goFormData.EmailForMailListSubscription))
            {
                onFailure?.Invoke(ServiceStatus.Error);
                return;
            }
            
            GoMailListRequest request = new GoMailListRequest
            {
                postalCode = goFormData.PostalCodeForLocationCheck,
                email = goFormData.EmailForMailListSubscription,
                jobOptions = new List<GoJobOptionJson>()
            };

            // Only options that are selected and not available are sent. This relies on
            // IsAvailable values set by an earlier ValidateAvailability call. For example, with A
            // selected and available and B selected and unavailable, only B is listed.
            foreach (GoJobOption jobOption in goFormData.JobOptions)
            {
                if(jobOption.Selected && !jobOption.IsAvailable)
                {
                    request.jobOptions.Add(new GoJobOptionJson
                    {
                        code = jobOption.Code,
                        description = jobOption.Description
                    });
                }
            }
            
            // The request may carry an empty jobOptions list if no selected option was marked
            // unavailable; it is sent anyway.
            var result = await MobileApiService.ExecutePostAsync<GoMailListResponse>(MailListResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess?.Invoke();
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Maps the app language onto the registration language enum. English and Polish map
        /// directly, and any other language becomes Dutch.
        /// </summary>
        private async Task<GoRegisterLanguageType> GetLanguageTypeAsync()
        {
            // Replaces the injected LanguageService with the currently resolved one, so the
            // container's registration at call time wins.
            LanguageService = DependencyUtils.Resolve<ILanguageService>();
            LanguageType language = await LanguageService?.CurrentLanguageAsync();

            switch (language)
            {
                case LanguageType.English: return GoRegisterLanguageType.English;
                case LanguageType.Polish: return GoRegisterLanguageType.Polish;
                default: return GoRegisterLanguageType.Dutch;
            }
        }

        /// <summary>
        /// Checks required fields locally first, builds a request from the registration data, and
        /// posts it. On a Success result it stores a pending Wait status locally. The outcome goes
        /// to onSucces as a result enum plus a list of missing fields; only transport-level
        /// failures reach onFailure.
        /// </summary>
        public async Task SubmitRegistrationAsync(RegistrationData registrationData, Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces, Func<ServiceStatus, Task> onFailure, bool formPrefilled = false)
        {
            List<GoRegisterMissingDataEnum> missingFields = CheckForMissingFields(registrationData, formPrefilled);

            // Local validation short-circuits the server call. The caller receives MissingData
            // with every locally missing field at once.
            if (missingFields.Count > 0)
            {
                await onSucces(GoRegisterResultEnum.MissingData, missingFields);
                return;
            }

            // The request builders depend on CheckForMissingFields having passed. For example,
            // CreatePerson casts DateOfBirth and CreateAddress uses PostalCode.
            GoRegisterRequest request = new GoRegisterRequest
            {
                address = CreateAddress(registrationData),
                jobOptions = CreateJobOptions(registrationData),
                person = CreatePerson(registrationData),
                contact = new Rest.Model.Go.GoContactDataJson { phone = registrationData.Phone },
                workExperiences = CreateWorkExperiences(registrationData)
            };

            var result = await MobileApiService.ExecutePostAsync<GoRegisterResponse>(RegisterResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                // The server's result text is parsed with Error as the fallback, so an
                // unrecognized result is reported as Error.
                GoRegisterResultEnum resultStatus = result.Data.result.status.ToEnumFromDescription(GoRegisterResultEnum.Error);

                if (resultStatus == GoRegisterResultEnum.Success)
                {
                    // Storing Wait locally makes the next Sync poll the server for the review
                    // outcome. The repository's changed flag is ignored here, so IsGo is not
                    // updated and no status-changed message is published.
                    GoRegistrationStatus goRegistrationStatus = new GoRegistrationStatus
                    {
                        Status = RegistrationStatusEnum.Wait,
                        Date = DateTime.Now.Convert(dateTimeFormat)
                    };
                    await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);
                }
                else if (resultStatus == GoRegisterResultEnum.MissingData)
                {
                    List<GoRegisterMissingDataEnum> fieldNames = new List<GoRegisterMissingDataEnum>();

                    foreach (GoRegisterFieldNameJson fieldNameJson in result.Data.result.fieldNames)
                    {
                        // Field names the app cannot map are dropped. The list handed to onSucces
                        // can therefore be empty even though the result is MissingData.
                        GoRegisterMissingDataEnum fieldName = fieldNameJson.fieldName.ToEnumFromDescription(GoRegisterMissingDataEnum.MissingUnknown);

                        if (fieldName == GoRegisterMissingDataEnum.MissingUnknown)
                        {
                            continue;
                        }

                        fieldNames.Add(fieldName);
                    }

                    await onSucces?.Invoke(GoRegisterResultEnum.MissingData, fieldNames);
                    return;
                }

                // Success, and any result other than MissingData, arrives here with a null field
                // list.
                await onSucces?.Invoke(resultStatus, null);
            }
            else if (onFailure != null)
            {
                // Unlike the other methods, a null onFailure is checked explicitly before use.
                await onFailure.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Fetches the GO profile and passes the raw response to onSuccess without mapping or
        /// caching it.
        /// </summary>
        public async Task GetGoSettingsDataAsync(Func<GoProfileResponse, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecuteGetAsync<GoProfileResponse>(GetProfileResource);

            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess?.Invoke(result.Data);
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Each required field is checked on its own, so all missing fields are reported together,
        /// in the order of these checks. Insertion, house number suffix, country code,
        /// gender-independent job options and formPrefilled play no part in the result.
        /// </summary>
        private List<GoRegisterMissingDataEnum> CheckForMissingFields(RegistrationData registrationData, bool formPrefilled)
        {
            List<GoRegisterMissingDataEnum> missingData = new List<GoRegisterMissingDataEnum>();

            if (string.IsNullOrEmpty(registrationData.FirstName))
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingFirstName);
            }

            if (string.IsNullOrEmpty(registrationData.Initials))
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingInitials);
            }

            if (string.IsNullOrEmpty(registrationData.Surname))
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingSurname);
            }

            // Unknown counts as missing, which is also the value Map uses when the server's gender
            // text is absent or not recognized.
            if (registrationData.Gender == GoGenderEnum.Unknown)
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingGender);
            }

            // SubmitRegistrationAsync returns before building the request when DateOfBirth is
            // missing. That is what lets the cast in CreatePerson succeed.
            if (registrationData.DateOfBirth == null)
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingDateOfBirth);
            }

            if (string.IsNullOrEmpty(registrationData.PostalCode))
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingPostalCode);
            }

            if (string.IsNullOrEmpty(registrationData.HouseNumber))
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingHouseNumber);
            }

            if (string.IsNullOrEmpty(registrationData.Street))
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingStreetName);
            }

            if (string.IsNullOrEmpty(registrationData.City))
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingPlaceName);
            }

            if (string.IsNullOrEmpty(registrationData.Phone))
            {
                missingData.Add(GoRegisterMissingDataEnum.MissingPhoneNumber);
            }

            return missingData;
        }

        /// <summary>
        /// Creates one entry per selected job option, carrying its chosen experience code and
        /// motivation. Unselected options are skipped. The order matches CreateJobOptions because
        /// both walk the same list.
        /// </summary>
        private List<GoWorkExperienceJson> CreateWorkExperiences(RegistrationData registrationData)
        {
            List<GoWorkExperienceJson> workExperiences = new List<GoWorkExperienceJson>();

            foreach (GoJobOption jobOption in registrationData.JobOptions)
            {
                if (!jobOption.Selected)
                {
                    continue;
                }

                GoWorkExperienceJson workExperience = new GoWorkExperienceJson
                {
                    jobOptionCode = jobOption.Code,
                    experienceCode = jobOption.SelectedExperienceCode,
                    motivation = jobOption.Motivation
                };

                workExperiences.Add(workExperience);

            }

            return workExperiences;
        }

        /// <summary>
        /// Lists the selected job options by code only. Unlike the availability and mail-list
        /// requests, no description is sent here.
        /// </summary>
        private List<GoJobOptionJson> CreateJobOptions(RegistrationData registrationData)
        {
            List<GoJobOptionJson> jobOptions = new List<GoJobOptionJson>();

            foreach (GoJobOption jobOption in registrationData.JobOptions)
            {
                if (!jobOption.Selected)
                {
                    continue;
                }

                GoJobOptionJson goJobOption = new GoJobOptionJson
                {
                    code = jobOption.Code
                };

                jobOptions.Add(goJobOption);
            }

            return jobOptions;
        }

        /// <summary>
        /// Within SubmitRegistrationAsync, PostalCode is non-empty by the time this runs because
        /// CheckForMissingFields has passed.
        /// </summary>
        public GoAddressJson CreateAddress(RegistrationData registrationData)
        {
            string postalCode = registrationData.PostalCode.Replace(" ", "");
            // Removing spaces before inserting one makes the result the same whether or not the
            // user typed a space. For example, "1234ab" and "1234 ab" both become "1234 ab". The
            // space goes after the fourth character, so a code with fewer than four characters
            // once spaces are removed is sent without a space.
            if (postalCode.Length >= 4)
                postalCode = postalCode.Insert(4, " ");

            // Country code and house number suffix are copied unchanged and are not required by
            // the local check.
            GoAddressJson address = new GoAddressJson
            {
                city = registrationData.City,
                countryCode = registrationData.CountryCode,
                houseNumber = registrationData.HouseNumber,
                houseNumberSuffix = registrationData.HouseNumberSuffix,
                postalCode = postalCode,
                street = registrationData.Street
            };

            return address;
        }

        /// <summary>
        /// Builds the person block of the registration request. Phone is sent separately as contact
        /// data, and gender is not part of this block.
        /// </summary>
        private Rest.Model.Go.GoPersonDataV2Json CreatePerson(RegistrationData registrationData)
        {
            // The cast to DateTime relies on the DateOfBirth check in CheckForMissingFields. The
            // date is formatted with dateFormat.
            var person = new Rest.Model.Go.GoPersonDataV2Json
            {
                dateOfBirth = ((DateTime)registrationData.DateOfBirth).Convert(dateFormat),
                firstName = registrationData.FirstName,
                initials = registrationData.Initials,
                insertion = registrationData.Insertion,
                surname = registrationData.Surname
            };

            return person;
        }

        /// <summary>
        /// Turns server metadata into GoFormData. Lookup lists are mapped first. The form is
        /// prefilled from the server's employee record only when that record has both person and
        /// address data; otherwise empty strings and a default date are used. JobOptions is
        /// assigned after construction.
        /// </summary>
        private GoFormData Map(GoRegistrationMetadataJson metadataJson)
        {
            List<GoCountry> countries = Create(metadataJson.countries);
            List<GoExperience> experiences = Create(metadataJson.experiences);
            List<GoEducationType> educationTypes = Create(metadataJson.educations);

            // Prefilling is all-or-nothing. For example, an employee with person data but no
            // address gives autoFilled false, and none of the person fields are used.
            bool autoFilled = metadataJson.employee != null && metadataJson.employee.person != null && metadataJson.employee.address != null;

            // The date of birth is passed twice, once converted to DateTime? and once as the raw
            // server string.
            GoFormData goFormData = autoFilled ?
                new GoFormData(countries, 
                experiences, 
                educationTypes,
                autoFilled,
                metadataJson.employee.person.firstName,
                metadataJson.employee.person.initials,
                metadataJson.employee.person.insertion,
                metadataJson.employee.person.surname,
                metadataJson.employee.person.gender.ToEnumFromDescription(GoGenderEnum.Unknown),
                metadataJson.employee.person.dateOfBirth.Convert() as DateTime?,
                metadataJson.employee.person.dateOfBirth,
                metadataJson.employee.person.phone,
                metadataJson.employee.address.countryCode,
                metadataJson.employee.address.postalCode,
                metadataJson.employee.address.houseNumber,
                metadataJson.employee.address.houseNumberSuffix,
                metadataJson.employee.address.street,
                metadataJson.employee.address.city,
                false,
                "")

                : new GoFormData(countries, 
                experiences, 
                educationTypes,
                autoFilled,
                "", 
                "", 
                "", 
                "", 
                GoGenderEnum.Unknown, 
                default, 
                "", 
                "", 
                "", 
                "", 
                "", 
                "", 
                "", 
                "",
                false,
                "");

            // Job options are the only list set through the property rather than the constructor.
            goFormData.JobOptions = Create(metadataJson.jobOptions);

            return goFormData;
        }

        /// <summary>
        /// This and the next three list overloads turn a null list into an empty one, so GoFormData
        /// never receives null lists from metadata.
        /// </summary>
        private List<GoCountry> Create(List<GoJobCountryJson> countriesJson)
        {
            List<GoCountry> countries = new List<GoCountry>();

            if (countriesJson != null)
            {
                foreach (GoJobCountryJson countryJson in countriesJson)
                {
                    countries.Add(Create(countryJson));
                }
            }

            return countries;
        }

        private List<GoExperience> Create(List<GoJobExperienceJson> experiencesJson)
        {
            List<GoExperience> experiences = new List<GoExperience>();

            if (experiencesJson != null)
            {
                foreach (GoJobExperienceJson experienceJson in experiencesJson)
                {
                    experiences.Add(Create(experienceJson));
                }
            }

            return experiences;
        }

        private List<GoEducationType> Create(List<GoJobEducationJson> educationJsons)
        {
            List<GoEducationType> educations = new List<GoEducationType>();

            if (educationJsons != null)
            {
                foreach (GoJobEducationJson educationJson in educationJsons)
                {
                    educations.Add(Create(educationJson));
                }
            }

            return educations;
        }

        private List<GoJobOption> Create(List<GoJobOptionJson> jobOptionsJson)
        {
            List<GoJobOption> jobOptions = new List<GoJobOption>();

            if (jobOptionsJson != null)
            {
                foreach (GoJobOptionJson jobOptionJson in jobOptionsJson)
                {
                    jobOptions.Add(Create(jobOptionJson));
                }
            }

            return jobOptions;
        }

        /// <summary>
        /// Each single-item overload copies the code and description into the model constructor.
        /// Job options also copy the subtitle.
        /// </summary>
        private GoCountry Create(GoJobCountryJson countryJson)
        {
            return new GoCountry(countryJson.code, countryJson.description);
        }

        private GoExperience Create(GoJobExperienceJson experienceJson)
        {
            return new GoExperience(experienceJson.code, experienceJson.description);
        }

        private GoEducationType Create(GoJobEducationJson educationJson)
        {
            return new GoEducationType(educationJson.code, educationJson.description);
        }

        private GoJobOption Create(GoJobOptionJson jobOptionJson)
        {
            return new GoJobOption(jobOptionJson.code, jobOptionJson.description, jobOptionJson.subtitle);
        }

        /// <summary>
        /// Includes only selected options, each with code and description. If none is selected, the
        /// request carries an empty list.
        /// </summary>
        private GoValidateAvailabilityRequest CreateGoValidateAvailabilityRequest(GoFormData goFormData)
        {
            GoValidateAvailabilityRequest goValidateAvailabilityRequest = new GoValidateAvailabilityRequest
            {
                postalCode = goFormData.PostalCodeForLocationCheck,
                jobOptions = new List<GoJobOptionJson>()
            };

            foreach (GoJobOption jobOption in goFormData.JobOptions)
            {
                GoJobOptionJson goJobOptionJson = null;

                if(jobOption.Selected)
                {
                    goJobOptionJson = new GoJobOptionJson
                    {
                        code = jobOption.Code,
                        description = jobOption.Description
                    };
                }

                if (goJobOptionJson != null)
                {
                    goValidateAvailabilityRequest.jobOptions.Add(goJobOptionJson);
                }
            }

            return goValidateAvailabilityRequest;
        }

        /// <summary>
        /// Copies per-option availability onto the form's job options by matching codes. Options
        /// absent from the response keep their previous IsAvailable. Any exception during matching
        /// makes the method return null, but changes already made for earlier entries stay on
        /// goFormData.
        /// </summary>
        private GoFormData UpdateGoFormDataWithJobAvailabilityInfo(GoFormData goFormData, GoValidateAvailabilityResponse goValidateAvailabilityResponse)
        {
            if (goValidateAvailabilityResponse == null)
            {
                return null;
            }

            foreach (GoJobOptionAvailabilityJson jobOptionAvailability in goValidateAvailabilityResponse.jobOptionAvailabilities)
            {
                try
                {
                    // Every form option with a matching code is updated, not just the first. With
                    // duplicate codes, all of them receive the same value.
                    foreach (GoJobOption jobOption in goFormData.JobOptions)
                    {
                        if (jobOption.Code.Equals(jobOptionAvailability.jobOption.code))
                        {
                            AvailabilityStatus availabilityStatus = jobOptionAvailability.availabilityStatus.ToEnumFromDescription(AvailabilityStatus.Available);
                            // The fallback value is Available. For example, a status text that is
                            // not recognized marks the option as available, while any recognized
                            // status other than Available marks it unavailable.
                            jobOption.IsAvailable = availabilityStatus == AvailabilityStatus.Available;
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }

            return goFormData;
        }

        /// <summary>
        /// On success it stores Deactivated locally with the current time, announces
        /// GoStatus.Deactivated, re-syncs roles, and only then calls onSuccess. The user's IsGo
        /// flag is not changed here; only UpdateRegistrationStatusAsync sets it.
        /// </summary>
        public async Task DeactivateUser(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            DataServiceResult<GoDeactivateUserResponse> result = await MobileApiService.ExecutePostAsync<GoDeactivateUserResponse>(DeactivateUserResource);

            if (result.Status == ServiceStatus.Success)
            {
                GoRegistrationStatus goRegistrationStatus = new GoRegistrationStatus
                {
                    Status = RegistrationStatusEnum.Deactivated,
                    Date = DateTime.Now.Convert(dateTimeFormat)
                };

                await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);

                // Publishes GoActiveStatusChangedMessage rather than
                // MvxGoRegistrationStatusChangedMessage, even though the stored registration
                // status changes.
                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new GoActiveStatusChangedMessage(this, GoStatus.Deactivated));

                await SyncRoles();

                await onSuccess?.Invoke();
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Mirrors DeactivateUser: it stores Approved locally, announces GoStatus.Activated,
        /// re-syncs roles, then calls onSuccess.
        /// </summary>
        public async Task ActivateUser(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            DataServiceResult<GoActivateUserResponse> result = await MobileApiService.ExecutePostAsync<GoActivateUserResponse>(ActivateUserResource);

            if (result.Status == ServiceStatus.Success)
            {
                GoRegistrationStatus goRegistrationStatus = new GoRegistrationStatus
                {
                    Status = RegistrationStatusEnum.Approved,
                    Date = DateTime.Now.Convert(dateTimeFormat)
                };

                await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);

                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new GoActiveStatusChangedMessage(this, GoStatus.Activated));

                await SyncRoles();

                await onSuccess?.Invoke();
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Sends the quit reason. On success it resets the local status to NoOpenRegistration and
        /// re-syncs roles. Unlike activate and deactivate, it publishes no status message.
        /// </summary>
        public async Task QuitUser(string reasonToQuit, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            GoQuitUserRequest request = new GoQuitUserRequest
            {
                reason = reasonToQuit
            };

            DataServiceResult<GoQuitUserResponse> result = await MobileApiService.ExecutePostAsync<GoQuitUserResponse>(QuitUserResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                GoRegistrationStatus goRegistrationStatus = new GoRegistrationStatus
                {
                    Status = RegistrationStatusEnum.NoOpenRegistration,
                    Date = DateTime.Now.Convert(dateTimeFormat)
                };

                await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);

                await SyncRoles();

                await onSuccess?.Invoke();
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Resolves IUserService on every call. The null-conditional call is awaited directly, and
        /// true is passed as SyncRolesAsync's argument.
        /// </summary>
        private async Task SyncRoles()
        {
            await DependencyUtils.Resolve<IUserService>()?.SyncRolesAsync(true);
        }
    }
}
