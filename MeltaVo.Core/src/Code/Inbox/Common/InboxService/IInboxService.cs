/*
 * Declares inbox operations scoped by InboxMessageGroupType: paged loading, single lookup, delete
 * and undo, read state, badge counts, push navigation and sending. Loading and sending report
 * through delegates, while the delete, undo and read-state calls return a bare Task with no
 * outcome handler.
 */
using MvvmCross.Commands;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Inbox.Common.InboxService
{
    public interface IInboxService
    {
        /// <summary>
        /// Two paths report here: onDataFromCacheFinished for cached messages, and the server pair
        /// for fetched messages or a ServiceStatus.
        /// </summary>
        Task GetInitialSetOfInboxMessagesAsync(int maxResult,
            InboxMessageGroupType inboxMessageGroupType,
            Func<List<InboxMessage>, Task> onDataFromCacheFinished,
            Func<List<InboxMessage>, bool, Task> onDataFromServerSuccess,
            Func<ServiceStatus, Task> onDataFromServerError);

        /// <summary>
        /// Later pages start from fromMessageId and have no cache handler, so only server results
        /// come back.
        /// </summary>
        Task GetNextSetOfInboxMessagesAsync(int maxResult, string fromMessageId,
            InboxMessageGroupType inboxMessageGroupType,
            Func<List<InboxMessage>, bool, Task> onDataFromServerSuccess,
            Func<ServiceStatus, Task> onDataFromServerError);

        Task<InboxMessage> GetInboxMessage(string messageId);

        Task DeleteInboxMessageAsync(InboxMessage inboxMessage, InboxMessageGroupType inboxMessageGroupType);

        Task DeleteInboxMessagesAsync(List<InboxMessage> inboxMessages, InboxMessageGroupType inboxMessageGroupType);

        /// <summary>
        /// Undo takes the group type first, the reverse of the delete methods, so arguments cannot
        /// be copied across unchanged.
        /// </summary>
        Task UndoDeleteInboxMessageAsync(InboxMessageGroupType inboxMessageGroupType, InboxMessage inboxMessage);

        Task UndoDeleteInboxMessagesAsync(InboxMessageGroupType inboxMessageGroupType, List<InboxMessage> inboxMessages);

        Task MarkInboxMessageAsReadAsync(string messageId, InboxMessageGroupType inboxMessageGroupType);

        Task MarkInboxMessageAsUnreadAsync(string messageId, InboxMessageGroupType inboxMessageGroupType);

        Task<int> GetBadgeCountAsync(InboxMessageGroupType inboxMessageGroupType);

        /// <summary>
        /// The command that opens the inbox tab an opened push notification belongs to.
        /// </summary>
        IMvxCommand CreateNavigateCommand(PushNotificationLaunchInfo launchInfo);

        /// <summary>
        /// Sends a message to the account with the given identifier.
        /// </summary>
        Task SendMessage(string accountIdentifier, string message, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure);
    }
}
