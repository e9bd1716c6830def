using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Schedule.Common.ShiftsService;
/// <summary>
/// Most calls report through callbacks instead of return values: onSuccessAsync receives the result
/// and onFailureAsync receives a ServiceStatus.
/// </summary>
public interface IShiftsService
{
    /// <summary>
    /// Retrieves generic event collection until the specified end date.
    /// </summary>
    /// <param name="onSuccessAsync">List of ShiftEvent objects</param>
    Task GetEvents(DateTime startDate, DateTime endDate, Func<List<ShiftEvent>, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves unique list of events until the specified end date and search criteria
    /// At this point in time it only returns events that are shifts
    /// </summary>
    Task Search(SearchCriteria searchCriteria, Func<List<object>, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieve summary of incoming shifts that are new, changed, actionable or canceled.
    /// </summary>
    Task Summary(SearchCriteria searchCriteria, Func<ShiftsSummary, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves the details of the shift with specified shift identifier
    /// </summary>
    Task GetDetail(long shiftIdentifier, Func<ShiftDetail, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves the number of weeks a user is allowed to export data from the backend
    /// </summary>
    Task<int> GetExportNumberOfWeeksAllowed();

    /// <summary>
    /// Accept the specified shift
    /// </summary>
    Task Accept(Shift shift, Func<AcceptShiftResultType, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Reject the specified shift
    /// </summary>
    Task Reject(Shift shift, Func<RejectShiftResultType, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Offer the specified shift
    /// </summary>
    Task Offer(Shift shift, Func<OfferShiftResultType, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Revoke the specified offer shift
    /// </summary>
    Task RevokeOffer(Shift shift, Func<RevokeOfferShiftResultType, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Confirms the called up shifts
    /// </summary>
    Task Confirm(List<Shift> shifts, Func<ConfirmShiftsResultType, List<long>, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves the shift with the specified shift identifier 
    /// </summary>
    Task GetShift(long shiftIdentifier, Func<Shift, Task> onSuccessAsync, Func<Services.ServiceStatus, Task> onFailureAsync);

    /// <summary>
    /// Retrieves the currently stored future shifts from the cache.
    /// </summary>
    Task<List<object>> GetCachedFutureShiftsAsync(int preferredWeeksInFutureToRetrieve);

    /// <summary>
    /// Store the specified shifts and make it available as a future shift cache.
    /// </summary>
    Task CacheFutureShiftItems(List<object> items, int preferredWeeksInFutureToStore);

    /// <summary>
    /// Retrieve reject message content from backend.
    /// </summary>
    string GetRejectMessageBodyText(Shift shift);

    /// <summary>
    /// Extra shifts use the same callback pattern as the other calls, with an onSuccess and an
    /// onFailure delegate.
    /// </summary>
    Task GetExtraShiftsAsync(Func<List<ExtraShift>,Task> onSuccess, Func<Services.ServiceStatus,Task> onFailure);
    /// <summary>
    /// The shift id here is an int, while the other shift calls use a long identifier.
    /// </summary>
    Task ApproveExtraShiftAsync(int shiftId, Func<ApproveExtraShiftResultEnum,Task> onSuccess, Func<Services.ServiceStatus, Task> onFailure);
}
