/*
 * Talks to the mobile API for a user's Go job registration. It fetches form metadata, checks job
 * availability, subscribes users to a mail list, validates or submits registrations, and
 * activates, deactivates or quits the user. Each public call gets or posts one resource through
 * MobileApiService and reports back through onSuccess and onFailure callbacks rather than return
 * values. The last known registration status lives in GoRegistrationRepository. It is written
 * after a final submission, activation, deactivation or quit, and is fetched from the server when
 * none is stored or, during pull sync, while it is Wait. A server-side change can update the
 * user's IsGo flag and publish a messenger message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;

using RestSharp;

using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Model.Go;
using MeltaVo.Core.Services.Rest.Requests.Go;
using MeltaVo.Core.Services.Rest.Responses.Go;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Common.Services.Environment;

using MileFen.Core.Extensions;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using GoJobOptionJson = MeltaVo.Core.Services.Rest.Model.Go.GoJobOptionJson;

namespace MeltaVo.Core.Code.Go.Common.GoService
{
    /// <summary>
    /// Implements IPullSyncable, whose Sync refreshes a stored Wait status from the server.
    /// </summary>
    public class GoRegistrationService : IGoRegistrationService, IPullSyncable
    {
        /// <summary>
        /// Format of the local timestamps written into GoRegistrationStatus.Date whenever this
        /// class sets a status itself: year-month-day, then 24-hour time to the second.
        /// </summary>
        private const string dateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Resource paths handed to MobileApiService. RegisterResource serves both the validation
        /// steps and the final submission, which are told apart only by processingType.
        /// </summary>
        private const string GetRegistrationStatusResource = "student/registration/status";
        private const string RegisterResource = "student/registration/registerV2";
        private const string GetRegistrationMetadataResource = "student/registration/metadata";
        private const string ActivateUserResource = "student/activateUser";
        private const string DeactivateUserResource = "student/deactivateUser";
        private const string QuitUserResource = "student/quitUser";
        private const string GetProfileResource = "student/profile";
        private const string MailListResource = "student/registration/mailList";
        private const string ValidateAvailabilityResource = "student/registration/validateAvailability";

        /// <summary>
        /// These are filled by MvvmCross property injection, so they are unset until the container
        /// has injected this instance.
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
        /// Always returns true, so a skipped or failed refresh is never reported as a sync failure.
        /// It does nothing when Go jobs or Go registration are disabled, or when no user is fully
        /// registered.
        /// </summary>
        public async Task<bool> Sync()
        {
            if (!EnvironmentService.GoJobsEnabled || !EnvironmentService.GoJobsRegistrationEnabled) return true;
            var settingsService = DependencyUtils.Resolve<IUserService>();
            if (!settingsService.HasFullyRegisteredUser()) return true;

            // Do we have a registration status (we start with null)
            var currentRegistrationStatus = await GetRegistrationStatusAsync();

            // GetRegistrationStatusAsync already asked the server when nothing was stored, so a
            // first sync can request the status resource twice. Only a Wait status is refreshed
            // here, and fromSync is true so that an invalid token stops the background service.
            if (currentRegistrationStatus != null && currentRegistrationStatus.Status == RegistrationStatusEnum.Wait)
            {
                // Only bother updating when it's in the waiting loop
                await UpdateRegistrationStatusAsync(true);
            }

            return true;
        }

        /// <summary>
        /// Reads the stored status first and asks the server only when nothing is stored. It never
        /// returns null: it falls back to NoOpenRegistration both for users who are not fully
        /// registered and when the server stored nothing.
        /// </summary>
        public async Task<GoRegistrationStatus> GetRegistrationStatusAsync()
        {
            var settingsService = DependencyUtils.Resolve<IUserService>();
            if(!settingsService.HasFullyRegisteredUser()) return new GoRegistrationStatus { Status = RegistrationStatusEnum.NoOpenRegistration };

            // Get latest known registration status
            var status = await GoRegistrationRepository.GetGoRegistrationStatusAsync();

            // There is no latest known registration status, try to fetch the current status
            if (status == null)
            {
                // With fromSync false, an invalid token is ignored here instead of stopping the
                // background service. The repository is read again because the update only writes
                // to it.
                await UpdateRegistrationStatusAsync(false);
                status = await GoRegistrationRepository.GetGoRegistrationStatusAsync();
            }

            // Still nothing found, return "no open registration"
            if (status == null) status = new GoRegistrationStatus { Status = RegistrationStatusEnum.NoOpenRegistration };

            return status;
        }

        private async Task UpdateRegistrationStatusAsync(bool fromSync)
        {
            // A null payload or an unknown registrationStatus description maps to
            // NoOpenRegistration. For example, a response with no status object stores
            // NoOpenRegistration with a null Date.
            var result = await MobileApiService.ExecuteGetAsync<GoRegistrationStatusResponse>(GetRegistrationStatusResource, null);
            if(result.Status == ServiceStatus.Success)
            {
                var goRegistrationStatus = new GoRegistrationStatus
                {
                    Status = (result.Data?.status?.registrationStatus)
                        .ToEnumFromDescription(RegistrationStatusEnum.NoOpenRegistration),
                    Date = result.Data?.status?.registrationDate
                };
                // The flag returned by the repository gates everything below. If the repository
                // reports no change, the user record is not touched and no message is published.
                var changed = await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);

                if (changed)
                {
                    var user = await UserRepository.GetUserAsync();
                    // IsGo is true only for Approved; every other status, Deactivated included,
                    // clears it.
                    user.IsGo = goRegistrationStatus.Status == RegistrationStatusEnum.Approved;
                    await UserRepository.UpdateAsync(user);
                    DependencyUtils.Resolve<IMvxMessenger>()?.Publish<MvxGoRegistrationStatusChangedMessage>(
                        new MvxGoRegistrationStatusChangedMessage(this));
                }
            }
            else if (result.Status == ServiceStatus.InvalidToken && fromSync)
            {
                // Only the sync path reacts to an invalid token. Any other non-success status
                // leaves the stored status and the user unchanged.
                DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();
            }
        }

        /// <summary>
        /// Sends the current app language as a description string and hands the metadata, mapped by
        /// GoMapper, to onSuccess.
        /// </summary>
        public async Task GetRegistrationMetadata(Func<GoFormData, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new GoRegistrationMetadataRequest
            {
                languageType = (await GetLanguageTypeAsync()).GetDescriptionFromEnumValue()
            };

            var result = await MobileApiService.ExecutePostAsync<GoRegistrationMetadataResponse>(GetRegistrationMetadataResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                GoFormData formData = GoMapper.Map(result.Data.metadata);
                await onSuccess?.Invoke(formData);
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        public async Task ValidateAvailability(GoFormData goFormData, Func<ValidateAvailabilityStatus, GoFormData, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // Rejects missing form data or an empty option list with Error before any request is
            // made.
            if (goFormData == null || goFormData.JobOptions == null || goFormData.JobOptions.Count == 0)
            {
                onFailure?.Invoke(ServiceStatus.Error);
                return;
            }

            // Only selected options are sent. If none is selected, the request still goes out with
            // an empty list.
            var request = CreateGoValidateAvailabilityRequest(goFormData);

            var result = await MobileApiService.ExecutePostAsync<GoValidateAvailabilityResponse>(ValidateAvailabilityResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                // Null means the response was null or matching threw. onFailure then receives
                // result.Status, which on this path is Success.
                var response = UpdateGoFormDataWithJobAvailabilityInfo(goFormData, result.Data);
                if (response == null)
                {
                    await onFailure?.Invoke(result.Status);
                }
                else
                {
                    // An unknown status description becomes ValidateAvailabilityStatus.Error, yet
                    // it still goes to onSuccess together with the updated form data.
                    var validateAvailabilityStatus = result.Data.status.ToEnumFromDescription(ValidateAvailabilityStatus.Error);

                    await onSuccess?.Invoke(validateAvailabilityStatus, response);
                }
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        public async Task SubscribeUserToMailList(GoFormData goFormData, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            // Also needs an email, besides a non-empty option list. Otherwise it reports Error
            // without sending a request.
            if (goFormData == null || goFormData.JobOptions == null || goFormData.JobOptions.Count == 0 ||
                string.IsNullOrEmpty(goFormData.EmailForMailListSubscription)
            )
            {
                onFailure?.Invoke(ServiceStatus.Error);
                return;
            }

            var request = new GoMailListRequest
            {
                postalCode = goFormData.PostalCodeForLocationCheck,
                email = goFormData.EmailForMailListSubscription,
                jobOptions = new List<GoJobOptionJson>()
            };

            // Within this class IsAvailable is set only by
            // UpdateGoFormDataWithJobAvailabilityInfo. This filter therefore depends on a
            // ValidateAvailability call made earlier on the same form data.
            foreach (var jobOption in goFormData.JobOptions)
            {
                // Only add checked items to the request
                // Only subscribe to jobOptions that don't have any available jobs
                if (jobOption.Selected && !jobOption.IsAvailable)
                {
                    var jobOptionJson = new GoJobOptionJson
                    {
                        code = jobOption.Code,
                        description = jobOption.Description
                    };

                    request.jobOptions.Add(jobOptionJson);
                }
            }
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
        /// Maps the app language onto the registration API's language types: English and Polish map
        /// directly, and any other language becomes Dutch.
        /// </summary>
        private async Task<GoRegisterLanguageType> GetLanguageTypeAsync()
        {
            // Resolves the language service from the container on every call and stores it in the
            // injected property.
            LanguageService = DependencyUtils.Resolve<ILanguageService>();
            LanguageType language = await LanguageService?.CurrentLanguageAsync();

            switch (language)
            {
                case LanguageType.English:
                    return GoRegisterLanguageType.English;
                case LanguageType.Polish:
                    return GoRegisterLanguageType.Polish;
                default:
                    return GoRegisterLanguageType.Dutch;
            }
        }

        /// <summary>
        /// The three validate methods and SubmitRegistrationAsync differ only in the ProcessingType
        /// they pass, so each part of the data can be checked by the server before the final
        /// submission.
        /// </summary>
        public async Task ValidateRegistrationContactAsync(RegistrationData registrationData, Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces, Func<ServiceStatus, Task> onFailure)
        {
            await DoSubmitRegistrationAsync(ProcessingType.ValidateContact, registrationData, onSucces, onFailure);
        }

        public async Task ValidateRegistrationAddressAsync(RegistrationData registrationData, Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces, Func<ServiceStatus, Task> onFailure)
        {
            await DoSubmitRegistrationAsync(ProcessingType.ValidateAddress, registrationData, onSucces, onFailure);
        }

        public async Task ValidateRegistrationPersonAsync(RegistrationData registrationData, Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces, Func<ServiceStatus, Task> onFailure)
        {
            await DoSubmitRegistrationAsync(ProcessingType.ValidatePerson, registrationData, onSucces, onFailure);
        }

        public async Task SubmitRegistrationAsync(RegistrationData registrationData, Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces, Func<ServiceStatus, Task> onFailure)
        {
            await DoSubmitRegistrationAsync(ProcessingType.Final, registrationData, onSucces, onFailure);
        }

        private async Task DoSubmitRegistrationAsync(ProcessingType processingType, RegistrationData registrationData, Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces, Func<ServiceStatus, Task> onFailure)
        {
            // The full registration data is mapped into every request, whichever step is being
            // validated.
            var request = new GoRegisterRequest
            {
                contact = GoMapper.CreateContact(registrationData),
                address = GoMapper.CreateAddress(registrationData),
                jobOptions = GoMapper.CreateJobOptions(registrationData),
                person = GoMapper.CreatePerson(registrationData),
                workExperiences = GoMapper.CreateWorkExperiences(registrationData),
                processingType = processingType.GetDescriptionFromEnumValue()
            };


            var result = await MobileApiService.ExecutePostAsync<GoRegisterResponse>(RegisterResource, request);
            if (result.Status == ServiceStatus.Success)
            {

                // An unrecognised result description becomes Error. It is passed to onSucces with
                // a null list, not to onFailure.
                var resultStatus = result.Data.result.status.ToEnumFromDescription(GoRegisterResultEnum.Error);
                if (resultStatus == GoRegisterResultEnum.Success)
                {
                    // Only a successful final submission stores a local Wait status, which is what
                    // makes Sync start polling. Validation steps leave the stored status alone. No
                    // message is published and IsGo is not changed here.
                    if (processingType == ProcessingType.Final)
                    {
                        var goRegistrationStatus = new GoRegistrationStatus
                        {
                            Status = RegistrationStatusEnum.Wait,
                            Date = DateTime.Now.Convert(dateTimeFormat)
                        };
                        await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);
                    }
                }
                else if (resultStatus == GoRegisterResultEnum.MissingData)
                {
                    var fieldNames = new List<GoRegisterMissingDataEnum>();
                    // Field names the client cannot map fall back to MissingUnknown and are left
                    // out, so the list can be empty even though data is missing. For example, one
                    // known and one unknown field name yield a list with one entry.
                    foreach (var fieldNameJson in result.Data.result.fieldNames)
                    {
                        var fieldName = fieldNameJson.fieldName.ToEnumFromDescription(GoRegisterMissingDataEnum.MissingUnknown);
                        if (fieldName == GoRegisterMissingDataEnum.MissingUnknown)
                        {
                            // Current client version doesn't know 
                        }
                        else
                        {
                            fieldNames.Add(fieldName);
                        }
                    }

                    // Missing data is passed to the caller as MissingData with the recognised field list.
                    await onSucces?.Invoke(GoRegisterResultEnum.MissingData, fieldNames);
                    return;
                }

                // Reached for Success and for every result other than MissingData, always with a
                // null field list.
                await onSucces?.Invoke(resultStatus, null);
            }
            else if (onFailure != null)
            {
                // When onFailure is null, a failed request ends without any callback.
                await onFailure(result.Status);
            }
        }

        /// <summary>
        /// Passes the raw profile response to onSuccess without mapping or storing it.
        /// </summary>
        public async Task GetGoSettingsDataAsync(Func<GoProfileResponse, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecuteGetAsync<GoProfileResponse>(GetProfileResource, null);
            if (result.Status == ServiceStatus.Success)
            {
                await onSuccess?.Invoke(result.Data);
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        private GoValidateAvailabilityRequest CreateGoValidateAvailabilityRequest(GoFormData goFormData)
        {
            GoValidateAvailabilityRequest goValidateAvailabilityRequest = new GoValidateAvailabilityRequest
            {
                postalCode = goFormData.PostalCodeForLocationCheck,
                jobOptions = new List<GoJobOptionJson>()
            };

            foreach (GoJobOption goJobOption in goFormData.JobOptions)
            {
                GoJobOptionJson goJobOptionJson = null;
                if (goJobOption.Selected)
                {
                    goJobOptionJson = new GoJobOptionJson
                    {
                        code = goJobOption.Code,
                        description = goJobOption.Description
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
        /// Matches options by code and sets IsAvailable from the server's answer. Options absent
        /// from the response keep their current value. It modifies and returns the same GoFormData
        /// instance.
        /// </summary>
        private GoFormData UpdateGoFormDataWithJobAvailabilityInfo(GoFormData goFormData, GoValidateAvailabilityResponse goValidateAvailabilityResponse)
        {
            if (goValidateAvailabilityResponse == null) return null;

            foreach (var goJobOptionAvailabilityJson in goValidateAvailabilityResponse.jobOptionAvailabilities)
            {
                try
                {
                    foreach (GoJobOption goJobOption in goFormData.JobOptions)
                    {
                        if (goJobOption.Code.Equals(goJobOptionAvailabilityJson.jobOption.code))
                        {
                            // An unknown availability description counts as Available. For
                            // example, a matched option with an unrecognised status ends up with
                            // IsAvailable true.
                            var availabilityStatus = goJobOptionAvailabilityJson.availabilityStatus.ToEnumFromDescription(AvailabilityStatus.Available);
                            goJobOption.IsAvailable = availabilityStatus == AvailabilityStatus.Available;
                        }
                    }
                }
                catch
                {
                    // An exception while matching, such as from a null option code or job option,
                    // aborts the update and yields null. Options updated before the exception keep
                    // their new values.
                    return null;
                }
            }

            return goFormData;
        }

        /// <summary>
        /// Records Deactivated locally with the current time rather than reading the status back
        /// from the server. It stores the status, publishes the message, syncs roles and only then
        /// calls onSuccess, so the caller's handler runs after the roles are refreshed.
        /// </summary>
        public async Task DeactivateUser(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecutePostAsync<GoDeactivateUserResponse>(DeactivateUserResource, null);
            if(result.Status == ServiceStatus.Success)
            {
                var goRegistrationStatus = new GoRegistrationStatus
                {
                    Status = RegistrationStatusEnum.Deactivated,
                    Date = DateTime.Now.Convert(dateTimeFormat)
                };
                await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);

                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(
                    new GoActiveStatusChangedMessage(this, GoStatus.Deactivated));

                await SyncRoles();
                await onSuccess?.Invoke();
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Follows the same sequence as DeactivateUser, but stores Approved and publishes
        /// Activated.
        /// </summary>
        public async Task ActivateUser(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecutePostAsync<GoActivateUserResponse>(ActivateUserResource, null);
            if (result.Status == ServiceStatus.Success)
            {
                var goRegistrationStatus = new GoRegistrationStatus
                {
                    Status = RegistrationStatusEnum.Approved,
                    Date = DateTime.Now.Convert(dateTimeFormat)
                };
                await GoRegistrationRepository.UpdateGoRegistrationStatusAsync(goRegistrationStatus);

                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(
                    new GoActiveStatusChangedMessage(this, GoStatus.Activated));

                await SyncRoles();
                await onSuccess?.Invoke();
            }
            else
            {
                await onFailure?.Invoke(result.Status);
            }
        }

        /// <summary>
        /// Stores NoOpenRegistration after quitting. Unlike activation and deactivation, it
        /// publishes no GoActiveStatusChangedMessage; like them, it leaves the user's IsGo flag
        /// untouched.
        /// </summary>
        public async Task QuitUser(string reasonToQuit, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var request = new GoQuitUserRequest
            {
                reason = reasonToQuit
            };
            var result = await MobileApiService.ExecutePostAsync<GoQuitUserResponse>(QuitUserResource, request);
            if (result.Status == ServiceStatus.Success)
            {
                var goRegistrationStatus = new GoRegistrationStatus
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
        /// Resolves the user service on each call and asks it to sync roles with the argument true.
        /// </summary>
        private async Task SyncRoles()
        {
            await DependencyUtils.Resolve<IUserService>()?.SyncRolesAsync(true);
        }
    }
}
