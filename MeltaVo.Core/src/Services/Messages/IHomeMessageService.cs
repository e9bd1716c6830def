using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Model.Messages.Home;
using MeltaVo.Core.Model.Messages.Internal;

namespace MeltaVo.Core.Services.Messages
{
    public interface IHomeMessageService
    {
        Task GetAllHomeMessagesAsync(Func<List<HomeMessage>, Task> onDataFromCacheFinished, Func<List<HomeMessage>, Task> onDataFromServerSuccess, Func<ServiceStatus, Task> onDataFromServerError);

        Task<List<HomeMessage>> GetAllHomeMessagesDirectlyAsync();

        Task<List<InternalMessage>> GetAllInternalMessagesAsync();

        /// <summary>
        /// The shortcuts the user's roles give; callers may name the place they show them
        /// (e.g. "3Dshortcuts"), which the current shortcuts do not use.
        /// </summary>
        Task<Shortcuts> GetShortcutsAsync(string analyticsNavigateFrom = null);

        Task HideMessageAsync(HomeMessage homeMessage);

        Task HideMessageAsync(InternalMessage internalMessage);

        Task DeleteHomeMessageAsync(string messageId);

        Task DeleteHomeMessagesAsync(List<string> messageIds);
    }
}
