/*
 * Loads availability per year and week, either refreshed with async success and failure callbacks
 * or from the cache, maps states and approval types to color strings, lists unavailability
 * reasons, and sends availability data.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeltaVo.Core.Model.Entities.Availability;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses.Availability;

namespace MeltaVo.Core.Services
{
    public interface IAvailabilityService
    {
        /// <summary>
        /// Results arrive only through the callbacks, since the returned Task carries no value:
        /// onSuccess gets the week, onFailure a ServiceStatus.
        /// </summary>
        Task RefreshAvailabilityAsync(Func<AvailabilityWeek, Task> onSuccess, Func<ServiceStatus, Task> onFailure, int year, int week);

        Task<AvailabilityWeek> GetCachedAvailabilityAsync(int year, int week);

        string GetBackgroundColor(AvailabilityStates state);

        string GetForegroundColor(AvailabilityStates state);

        string GetBackgroundColor(ApprovalProcessTypes type);

        string GetForegroundColor(ApprovalProcessTypes type);

        List<AvailabilityReason> GetUnavailabilityReasons();

        Task<DataServiceResult<AvailabilityRequestResponse>> SendAvailabilityAsync(AvailabilityData availabilityData);
    }
}
