/*
 * Contract for Go registration calls made by the legacy screens. Most methods report through
 * callbacks: onSuccess gets the result and onFailure gets a ServiceStatus. The task each returns
 * covers the whole call. Sync and GetRegistrationStatusAsync instead return their result directly.
 */
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Rest.Responses.Go;
using GoRegisterMissingDataEnum = MeltaVo.Core.Code.Go.Common.GoRegisterMissingDataEnum;
using GoRegisterResultEnum = MeltaVo.Core.Code.Go.Common.GoRegisterResultEnum;
using ValidateAvailabilityStatus = MeltaVo.Core.Code.Go.Common.ValidateAvailabilityStatus;

namespace MeltaVo.Core.Model.GoRegistration
{
    /// <summary>
    /// Go registration as the legacy Go screens use it (forms in Model.GoRegistration), implemented
    /// by Services.Impl.GoRegistrationService. The current screens use
    /// Code.Go.Common.GoService.IGoRegistrationService.
    /// </summary>
    public interface IGoRegistrationService
    {
        Task<bool> Sync();

        Task<GoRegistrationStatus> GetRegistrationStatusAsync();

        Task GetRegistrationMetadata(Func<GoFormData, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// On success the callback gets an availability status together with a GoFormData.
        /// </summary>
        Task ValidateAvailability(GoFormData goFormData, Func<ValidateAvailabilityStatus, GoFormData, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task SubscribeUserToMailList(GoFormData goFormData, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// formPrefilled defaults to false. The success callback gets the registration result and a
        /// list of missing data items.
        /// </summary>
        Task SubmitRegistrationAsync(RegistrationData registrationData, Func<GoRegisterResultEnum, List<GoRegisterMissingDataEnum>, Task> onSucces, Func<ServiceStatus, Task> onFailure, bool formPrefilled = false);

        Task GetGoSettingsDataAsync(Func<GoProfileResponse, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task DeactivateUser(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task ActivateUser(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        /// <summary>
        /// The reason text is passed in as given; the outcome is reported only through the
        /// callbacks.
        /// </summary>
        Task QuitUser(string reasonToQuit, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);
    }
}
