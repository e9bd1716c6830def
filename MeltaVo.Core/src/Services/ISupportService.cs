using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Model.Support.Enums;

namespace MeltaVo.Core.Services
{
    public interface ISupportService
    {
        Task GetShortcutStepAsync(SupportShortcutType type, Func<SupportAppReply, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task GetNextSupportStepAsync(int flowId, Func<List<SupportAppReply>, Task> onSuccess, Func<ServiceStatus, int, Task> onFailure, SupportReplyType replyType = SupportReplyType.Normal);

        Task GetContactInfoAsync(int flowId, Func<SupportContactInfo, int, Task> onSuccess, Func<ServiceStatus, int, Task> onFailure);

        Task SubmitContactFormAsync(Func<Task> onSuccess, Func<ServiceStatus, SupportContactInfoItem, Task> onFailure, SupportContactInfoItem item, int relatedFlowId);

        Task SubmitFeedbackFormAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure, FeedbackInfo feedbackInfo);

        Task SubmitBugReportAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure, BugInfo bugInfo);

        List<SupportUserReply> GetNextUserOptionsFromCache();
    }
}
