/*
 * Keeps the inbox messages of each group in a local cache and in step with the mobile API. Reads
 * come from the cache first and then from the server through SearchAsync. SearchAsync sends the
 * queued changes, fetches a page, hides messages whose delete is still queued, writes the page to
 * the cache, confirms receipt of new messages and publishes a badge update. Read, unread and
 * delete change the local rows first and add a record to the sync queue. SendPendingChangesAsync
 * posts the queued records grouped by status and removes only the ones the API accepted. Sending
 * the queue and undoing a delete both run under _syncLock, so neither can run while the other is
 * partway through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Model.Entities.Messages;
using MeltaVo.Core.Repositories.Messages;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.InboxMessage;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Services.Rest.Responses.InboxMessage;
using MeltaVo.Core.Utils;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.Code.Inbox.Common.InboxService
{
    /// <summary>
    /// Inbox messages per group (General, Planning) from the mobile API, with the first page kept in
    /// SQLite for offline display. Read, unread and delete are applied to the local rows at once and
    /// queued in the sync data table; the queue is sent to the API on every later call. A delete
    /// is sent only once its undo window has passed, so an undo never has to reach the server.
    /// </summary>
    public class InboxService : IInboxService
    {
        /// <summary>
        /// Relative endpoint paths; every API call in this class goes through ExecutePostAsync with
        /// one of these.
        /// </summary>
        private const string UrlSearch = "inbox/messages/search";
        private const string UrlUnreadCount = "inbox/messages/unreadCount";
        private const string UrlRead = "inbox/messages/read";
        private const string UrlUnread = "inbox/messages/unread";
        private const string UrlDelete = "inbox/messages/delete";
        private const string UrlReceived = "inbox/messages/received";
        private const string UrlSend = "inbox/message/send";

        /// <summary>
        /// Longer than the undo toast, so a delete that is sent can no longer be undone.
        /// </summary>
        private static readonly TimeSpan UndoDeleteWindow = TimeSpan.FromSeconds(10);

        private readonly IMobileApiService _mobileApiService;
        private readonly IInboxMessageRepository _inboxMessageRepository;
        private readonly IInboxMessageSyncDataRepository _inboxMessageSyncDataRepository;
        private readonly IUserService _userService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Without this lock, an undo could remove a queued delete record after
        /// SendPendingChangesAsync had already read it, and the delete would still be posted.
        /// </summary>
        private readonly AsyncLock _syncLock = new AsyncLock();

        public InboxService(IMobileApiService mobileApiService,
            IInboxMessageRepository inboxMessageRepository,
            IInboxMessageSyncDataRepository inboxMessageSyncDataRepository,
            IUserService userService,
            IMvxMessenger messenger)
        {
            _mobileApiService = mobileApiService;
            _inboxMessageRepository = inboxMessageRepository;
            _inboxMessageSyncDataRepository = inboxMessageSyncDataRepository;
            _userService = userService;
            _messenger = messenger;
        }

        #region IInboxService

        /// <summary>
        /// The cached page is handed over before the server is asked, so the caller can show
        /// something offline; the server page then replaces it because replaceCache is true.
        /// </summary>
        public async Task GetInitialSetOfInboxMessagesAsync(int maxResult,
            InboxMessageGroupType inboxMessageGroupType,
            Func<List<InboxMessage>, Task> onDataFromCacheFinished,
            Func<List<InboxMessage>, bool, Task> onDataFromServerSuccess,
            Func<ServiceStatus, Task> onDataFromServerError)
        {
            var cachedMessages = new List<InboxMessage>();
            // Rows for which the mapper returns null are dropped, so the cache callback can get
            // fewer than maxResult messages.
            foreach (var dbInboxMessage in await _inboxMessageRepository.GetInboxMessagesAsync(inboxMessageGroupType, maxResult))
            {
                var inboxMessage = InboxMessageMapper.CreateInboxMessageFromDBInboxMessage(dbInboxMessage);
                if (inboxMessage != null)
                {
                    cachedMessages.Add(inboxMessage);
                }
            }

            // Cached messages are enriched with the user's roles just as server messages are, so
            // both callbacks receive messages in the same shape.
            await EnrichAsync(cachedMessages);
            if (onDataFromCacheFinished != null)
            {
                await onDataFromCacheFinished(cachedMessages);
            }

            // A null fromMessageId asks for the first page.
            await SearchAsync(maxResult, null, inboxMessageGroupType, true, onDataFromServerSuccess, onDataFromServerError);
        }

        public Task GetNextSetOfInboxMessagesAsync(int maxResult, string fromMessageId,
            InboxMessageGroupType inboxMessageGroupType,
            Func<List<InboxMessage>, bool, Task> onDataFromServerSuccess,
            Func<ServiceStatus, Task> onDataFromServerError)
        {
            // Later pages pass replaceCache false, so they are added to the cache and do not
            // replace it.
            return SearchAsync(maxResult, fromMessageId, inboxMessageGroupType, false, onDataFromServerSuccess, onDataFromServerError);
        }

        public async Task<InboxMessage> GetInboxMessage(string messageId)
        {
            // Returns null when the mapper gives null for the stored row; only a non-null message
            // is enriched.
            var inboxMessage = InboxMessageMapper.CreateInboxMessageFromDBInboxMessage(await _inboxMessageRepository.GetInboxMessageAsync(messageId));
            if (inboxMessage != null)
            {
                await EnrichAsync(new List<InboxMessage> { inboxMessage });
            }

            return inboxMessage;
        }

        public Task DeleteInboxMessageAsync(InboxMessage inboxMessage, InboxMessageGroupType inboxMessageGroupType)
        {
            return DeleteInboxMessagesAsync(new List<InboxMessage> { inboxMessage }, inboxMessageGroupType);
        }

        /// <summary>
        /// Only the local row and the queue change here. The API call happens later in
        /// SendPendingChangesAsync, after the undo window. A null list or a list of nulls returns
        /// early and publishes no badge update.
        /// </summary>
        public async Task DeleteInboxMessagesAsync(List<InboxMessage> inboxMessages, InboxMessageGroupType inboxMessageGroupType)
        {
            var messages = inboxMessages?.Where(m => m != null).ToList() ?? new List<InboxMessage>();
            if (messages.Count == 0)
            {
                return;
            }

            await _inboxMessageRepository.DeleteInboxMessagesAsync(messages.Select(m => m.MessageId).ToList());
            // Each record keeps the message's IsRead as WasReadBeforeChange, and its group comes
            // from GroupOf.
            await _inboxMessageSyncDataRepository.InsertInboxMessageSyncDataAsync(messages
                .Select(m => CreateSyncData(m.MessageId, DBInboxMessageChangedDataStatus.IsDeleted, m.IsRead, GroupOf(m, inboxMessageGroupType)))
                .ToList());

            PublishBadgeCountChanged();
        }

        public Task UndoDeleteInboxMessageAsync(InboxMessageGroupType inboxMessageGroupType, InboxMessage inboxMessage)
        {
            return UndoDeleteInboxMessagesAsync(inboxMessageGroupType, new List<InboxMessage> { inboxMessage });
        }

        public async Task UndoDeleteInboxMessagesAsync(InboxMessageGroupType inboxMessageGroupType, List<InboxMessage> inboxMessages)
        {
            var messages = inboxMessages?.Where(m => m != null).ToList() ?? new List<InboxMessage>();
            if (messages.Count == 0)
            {
                return;
            }

            // Held across both steps, so a send cannot take the delete records between their
            // removal and the reinsert of the rows.
            using (await _syncLock.LockAsync())
            {
                // Only IsDeleted records for these ids are removed; queued read or unread records
                // for the same ids stay.
                await _inboxMessageSyncDataRepository.DeleteInboxMessagesSyncDataAsync(messages.Select(m => m.MessageId).ToList(), DBInboxMessageChangedDataStatus.IsDeleted);

                // Messages are grouped so that each insert goes to one concrete group. For
                // example, a Planning message and an All message with General passed in become two
                // inserts, one for Planning and one for General.
                foreach (var group in messages.GroupBy(m => GroupOf(m, inboxMessageGroupType)))
                {
                    await _inboxMessageRepository.InsertInboxMessagesAsync(group.Key, group
                        .Select(m => InboxMessageMapper.CreateDBInboxMessageFromInboxMessage(m, group.Key))
                        .ToList());
                }
            }

            PublishBadgeCountChanged();
        }

        /// <summary>
        /// Thin wrapper; the work is done in MarkInboxMessageAsync with isRead true.
        /// </summary>
        public Task MarkInboxMessageAsReadAsync(string messageId, InboxMessageGroupType inboxMessageGroupType)
        {
            return MarkInboxMessageAsync(messageId, inboxMessageGroupType, true);
        }

        public Task MarkInboxMessageAsUnreadAsync(string messageId, InboxMessageGroupType inboxMessageGroupType)
        {
            return MarkInboxMessageAsync(messageId, inboxMessageGroupType, false);
        }

        /// <summary>
        /// The server count once the pending changes are sent; offline, the count of the unread rows
        /// kept locally.
        /// </summary>
        public async Task<int> GetBadgeCountAsync(InboxMessageGroupType inboxMessageGroupType)
        {
            // The queue is sent first so that reads and unreads made locally are already on the
            // server when it counts.
            await SendPendingChangesAsync();

            var result = await _mobileApiService.ExecutePostAsync<InboxMessageCountResponse>(UrlUnreadCount,
                new UnreadCountInboxMessagesRequest { messageType = inboxMessageGroupType.GetDescriptionFromEnumValue() });

            // A success without data falls back to the local count, just as a failed call does.
            if (result.Status == ServiceStatus.Success && result.Data != null)
            {
                return result.Data.messagesCount;
            }

            return await _inboxMessageRepository.GetBadgeCountAsync(inboxMessageGroupType);
        }

        /// <summary>
        /// A call-up opens the planning tab, any other notification the general tab.
        /// </summary>
        public IMvxCommand CreateNavigateCommand(PushNotificationLaunchInfo launchInfo)
        {
            // ActionId is parsed with FreeMessage as the default, so an unknown value, a null
            // ActionId or a null launchInfo all open the general tab.
            var isCallUp = launchInfo?.ActionId != null
                && launchInfo.ActionId.ToEnum(NotificationMessageType.FreeMessage) == NotificationMessageType.CallUpNotification;

            return NavigationCommandUtils.CreateNavigationCommand<InboxTabsNavigationParameter>(typeof(InboxTabBarViewModel), new InboxTabsNavigationParameter
            {
                Type = isCallUp ? typeof(InboxPlanningViewModel) : typeof(InboxGeneralViewModel)
            });
        }

        /// <summary>
        /// Sent straight to the API; nothing is cached or queued, so a failure is only reported to
        /// onFailure.
        /// </summary>
        public async Task SendMessage(string accountIdentifier, string message, Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await _mobileApiService.ExecutePostAsync<InboxMessageSendResponse>(UrlSend, new InboxMessageSendRequest
            {
                accountIdentifier = accountIdentifier,
                message = message
            });

            if (result.Status == ServiceStatus.Success)
            {
                if (onSuccess != null)
                {
                    await onSuccess();
                }
            }
            else if (onFailure != null)
            {
                await onFailure(result.Status);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// One server page: queued changes out, page in, pending deletes hidden, cache written,
        /// receipts confirmed, callback and badge update.
        /// </summary>
        private async Task SearchAsync(int maxResult, string fromMessageId, InboxMessageGroupType inboxMessageGroupType, bool replaceCache,
            Func<List<InboxMessage>, bool, Task> onSuccess, Func<ServiceStatus, Task> onError)
        {
            // Sent first so that the server's read states and deletions include this device's
            // changes before the page is built.
            await SendPendingChangesAsync();

            var result = await _mobileApiService.ExecutePostAsync<InboxMessageResponse>(UrlSearch, new SearchInboxMessagesRequest
            {
                maxResult = maxResult,
                fromMessageIdentifier = fromMessageId,
                messageType = inboxMessageGroupType.GetDescriptionFromEnumValue()
            });

            // A success that carries no data is reported as Error, so onError never receives
            // Success.
            if (result.Status != ServiceStatus.Success || result.Data == null)
            {
                if (onError != null)
                {
                    await onError(result.Status == ServiceStatus.Success ? ServiceStatus.Error : result.Status);
                }

                return;
            }

            // A null message list is treated as an empty page.
            var messagesJson = result.Data.messages ?? new List<InboxMessageJson>();
            // Messages deleted here but not sent yet stay hidden.
            var pendingDeletes = (await _inboxMessageSyncDataRepository.GetAllInboxMessageSyncDataAsync(InboxMessageGroupType.All))
                .Where(d => d.Status.ToEnum(DBInboxMessageChangedDataStatus.Unknown) == DBInboxMessageChangedDataStatus.IsDeleted)
                .Select(d => d.MessageId)
                .ToHashSet();

            // The group passed in is handed to the mapper, so every message in the page is tagged
            // with that group.
            var inboxMessages = messagesJson
                .Where(m => !pendingDeletes.Contains(m.messageId))
                .Select(m => InboxMessageMapper.CreateInboxMessageFromJson(m, inboxMessageGroupType))
                .ToList();

            if (replaceCache)
            {
                // Clearing the group first means that messages the server no longer returns also
                // leave the cache.
                await _inboxMessageRepository.DeleteAllAsync(inboxMessageGroupType);
            }

            await _inboxMessageRepository.InsertInboxMessagesAsync(inboxMessageGroupType, inboxMessages
                .Select(m => InboxMessageMapper.CreateDBInboxMessageFromInboxMessage(m, inboxMessageGroupType))
                .ToList());

            // The receipt list is built from the raw page, so new messages hidden by a queued
            // delete are confirmed too.
            await ConfirmReceivedAsync(messagesJson.Where(m => m.isNew).Select(m => m.messageId).ToList());

            await EnrichAsync(inboxMessages);
            if (onSuccess != null)
            {
                // hasMore comes straight from the server response and tells the caller whether
                // GetNextSetOfInboxMessagesAsync can fetch more.
                await onSuccess(inboxMessages, result.Data.hasMore);
            }

            // Published after every successful page, because the page can change the local unread
            // rows.
            PublishBadgeCountChanged();
        }

        private async Task MarkInboxMessageAsync(string messageId, InboxMessageGroupType inboxMessageGroupType, bool isRead)
        {
            // A null or empty id changes nothing and publishes no badge update.
            if (string.IsNullOrEmpty(messageId))
            {
                return;
            }

            if (isRead)
            {
                await _inboxMessageRepository.MarkInboxMessageAsReadAsync(messageId);
            }
            else
            {
                await _inboxMessageRepository.MarkInboxMessageAsUnreadAsync(messageId);
            }

            await _inboxMessageSyncDataRepository.InsertInboxMessageSyncDataAsync(new List<DBInboxMessageChangedData>
            {
                CreateSyncData(messageId, isRead ? DBInboxMessageChangedDataStatus.IsRead : DBInboxMessageChangedDataStatus.IsUnread, !isRead, inboxMessageGroupType)
            });

            // Unlike a delete, a read or unread change is sent at once; if the call fails, it
            // stays queued for the next send.
            await SendPendingChangesAsync();
            PublishBadgeCountChanged();
        }

        /// <summary>
        /// Sends the queued changes; each entry is removed once the API has accepted it, and stays
        /// queued otherwise (for example while offline).
        /// </summary>
        private async Task SendPendingChangesAsync()
        {
            using (await _syncLock.LockAsync())
            {
                var pending = await _inboxMessageSyncDataRepository.GetAllInboxMessageSyncDataAsync(InboxMessageGroupType.All);
                // Queued deletes younger than the window are held back. For example, with now at
                // 50,000 ms, deleteBefore is 40,000: a delete queued at 40,000 is sent and one
                // queued at 41,000 waits.
                var deleteBefore = DateTimeOffset.UtcNow.Subtract(UndoDeleteWindow).ToUnixTimeMilliseconds();

                // Each status is sent as one request with all its ids, in the order read, unread,
                // deleted; a failure of one does not stop the others.
                foreach (var status in new[] { DBInboxMessageChangedDataStatus.IsRead, DBInboxMessageChangedDataStatus.IsUnread, DBInboxMessageChangedDataStatus.IsDeleted })
                {
                    // Status strings that do not parse become Unknown and are left out of every
                    // request.
                    var messageIds = pending
                        .Where(d => d.Status.ToEnum(DBInboxMessageChangedDataStatus.Unknown) == status)
                        .Where(d => status != DBInboxMessageChangedDataStatus.IsDeleted || d.TimeStamp <= deleteBefore)
                        .Select(d => d.MessageId)
                        .Distinct()
                        .ToList();

                    if (messageIds.Count == 0)
                    {
                        continue;
                    }

                    // The default branch is the IsDeleted case, because the loop only covers these
                    // three statuses.
                    ServiceResult result = status switch
                    {
                        DBInboxMessageChangedDataStatus.IsRead => await _mobileApiService.ExecutePostAsync<InboxMessageReadResponse>(UrlRead, new InboxMessageReadRequest { messageIdentifiers = messageIds }),
                        DBInboxMessageChangedDataStatus.IsUnread => await _mobileApiService.ExecutePostAsync<InboxMessageUnreadResponse>(UrlUnread, new InboxMessageUnreadRequest { messageIdentifiers = messageIds }),
                        _ => await _mobileApiService.ExecutePostAsync<InboxMessageDeleteResponse>(UrlDelete, new InboxMessageDeleteRequest { messageIdentifiers = messageIds })
                    };

                    if (result.Status == ServiceStatus.Success)
                    {
                        // All records with these ids and this status are removed; records that
                        // were held back or whose request failed stay queued for the next call.
                        await _inboxMessageSyncDataRepository.DeleteInboxMessagesSyncDataAsync(messageIds, status);
                    }
                    else
                    {
                        LogTrace.TaggedTrace(nameof(InboxService), $"Sending {status} for {messageIds.Count} message(s) failed: {result.Status}");
                    }
                }
            }
        }

        /// <summary>
        /// New messages are confirmed with one request; an empty list makes no call.
        /// </summary>
        private async Task ConfirmReceivedAsync(List<string> messageIds)
        {
            if (messageIds.Count == 0)
            {
                return;
            }

            var result = await _mobileApiService.ExecutePostAsync<InboxMessageReceivedResponse>(UrlReceived, new InboxMessageReceivedRequest { messageIdentifiers = messageIds });
            // A failed confirmation is only logged and is not stored for a retry.
            if (result.Status != ServiceStatus.Success)
            {
                LogTrace.TaggedTrace(nameof(InboxService), $"Confirming {messageIds.Count} received message(s) failed: {result.Status}");
            }
        }

        private async Task EnrichAsync(List<InboxMessage> inboxMessages)
        {
            // An empty list returns before the user roles are fetched.
            if (inboxMessages.Count == 0)
            {
                return;
            }

            // Null roles become an empty list, so the mapper always gets a list.
            var userRoles = await _userService.GetCurrentUserRolesAsync() ?? new List<UserRole>();
            await InboxMessageMapper.EnrichMessages(inboxMessages, userRoles);
        }

        private static InboxMessageGroupType GroupOf(InboxMessage inboxMessage, InboxMessageGroupType fallback)
        {
            // Messages tagged All take the group the caller passed in.
            return inboxMessage.InboxMessageGroupType == InboxMessageGroupType.All ? fallback : inboxMessage.InboxMessageGroupType;
        }

        private static DBInboxMessageChangedData CreateSyncData(string messageId, DBInboxMessageChangedDataStatus status, bool wasReadBeforeChange, InboxMessageGroupType inboxMessageGroupType)
        {
            return new DBInboxMessageChangedData
            {
                MessageId = messageId,
                Status = status.ToString(),
                TimeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                WasReadBeforeChange = wasReadBeforeChange,
                MessageGroupType = inboxMessageGroupType.GetDescriptionFromEnumValue()
            };
        }

        private void PublishBadgeCountChanged()
        {
            // The null-conditional call skips the publish when no messenger was given.
            _messenger?.Publish(new UpdateBadgeCountMessage(this));
        }

        #endregion
    }
}
