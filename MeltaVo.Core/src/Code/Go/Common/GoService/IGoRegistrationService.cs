/*
 * Declares the contract for a registration flow and the two status enums it reports with. Most
 * operations return a bare Task and pass their outcome to an onSuccess or onFailure delegate,
 * while Sync and GetRegistrationStatusAsync return their value directly. The three Validate
 * methods have the same parameter shape as SubmitRegistrationAsync, so one RegistrationData can be
 * checked step by step and then submitted with the same kind of result handler. Each enum member
 * pairs a fixed integer with a Description string that is spelled differently from the member
 * name.
 */
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest.Responses.Go;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Go.Common.GoService
{
    public interface IGoRegistrationService
    {
        Task<bool> Sync();

        Task GetRegistrationMetadata(Func<GoFormData, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task<GoRegistrationStatus> GetRegistrationStatusAsync();

        /// <summary>
        /// On success the handler gets a result code together with a list of
        /// GoRegisterMissingDataEnum values that name absent data; service errors go to onFailure
        /// instead.
        /// </summary>
        Task SubmitRegistrationAsync(RegistrationData registrationData,
            Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces,
            Func<ServiceStatus, Task> onFailure);

        Task ValidateRegistrationContactAsync(RegistrationData registrationData,
            Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces,
            Func<ServiceStatus, Task> onFailure);

        Task ValidateRegistrationPersonAsync(RegistrationData registrationData,
            Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces,
            Func<ServiceStatus, Task> onFailure);

        Task ValidateRegistrationAddressAsync(RegistrationData registrationData,
            Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces,
            Func<ServiceStatus, Task> onFailure);

        Task GetGoSettingsDataAsync(Func<GoProfileResponse, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task DeactivateUser(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);
        Task ActivateUser(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task QuitUser(string reasonToQuit, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);
        /// <summary>
        /// The success handler receives the GoFormData back beside the status, so it can act on the
        /// form that was checked.
        /// </summary>
        Task ValidateAvailability(GoFormData goFormData, Func<ValidateAvailabilityStatus, GoFormData, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task SubscribeUserToMailList(GoFormData goFormData, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);
    }
}

namespace MeltaVo.Core.Code.Go.Common
{
    public enum RegistrationStatusEnum
    {
        [Display(Description = "NO_OPEN_REGISTRATION")]
        NoOpenRegistration = 0,
        /// <summary>
        /// The member is Wait but its Description text is PENDING, so code that matches on the text
        /// must use PENDING.
        /// </summary>
        [Display(Description = "PENDING")]
        Wait = 1,
        [Display(Description = "APPROVED")]
        Approved = 2,
        [Display(Description = "REJECTED")]
        Rejected = 3,
        [Display(Description = "DEACTIVATED")]
        Deactivated = 4
    }

    public enum ValidateAvailabilityStatus
    {
        [Display(Description = "SUCCESS")]
        Success = 0,
        [Display(Description = "INVALID_POSTALCODE")]
        InvalidPostalCode = 1,
        [Display(Description = "ERROR")]
        Error = 2,
    }
}
