/*
 * Enumerates home message kinds. Values run from GoJobRequestApproved at 0 to None at 12.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Messages.Home;

/// <summary>
/// Enumeration of all possible home message types
/// </summary>
public enum HomeMessageType
{
    [Display(Description = "GO_JOBREQUEST_APPROVED")] GoJobRequestApproved,
    [Display(Description = "GO_JOBREQUEST_REJECTED")] GoJobRequestRejected,
    [Display(Description = "GO_JOBREQUEST_REJECTED_BYUSER")] GoJobRequestRejectedByUser,
    [Display(Description = "GO_JOBS_AVAILABLE")] GoJobsAvailable,
    [Display(Description = "GO_LASTMINUTEJOB_AVAILABLE")] GoLastMinuteJobAvailable,
    [Display(Description = "EXTRA_SHIFTS_AVAILABLE")] ExtraShiftsAvailable,
    /// <summary>
    /// Unknown, value 6, splits the enum. The six members above carry Display Description strings,
    /// while Unknown and every member below it have none.
    /// </summary>
    Unknown,
    UserMessageForum,
    UserMessageTracker,
    UserMessageCheckList,
    UserMessageTaskList,
    UserMessageEvent,
    None
}
