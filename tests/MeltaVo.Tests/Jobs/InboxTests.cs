using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Inbox.InboxDetail;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class InboxTests
    {
        // Job: inbox, General and Planning tabs (issue 14). Each tab loads its own messages, newest
        // first; opening an unread message marks it read in the backend and shows the detail; a right
        // swipe marks a read message unread; a left swipe deletes it from the list, and the toast's
        // undo puts it back in its place.
        [Fact]
        public async Task LoadOpenMarkAndDeleteWithUndo()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("jan.jansen", "Welkom123!");
            var backend = app.Store.FindUser("jan.jansen")["inbox"].AsArray().Cast<JsonObject>().ToDictionary(m => (string)m["messageId"]);
            await app.Resolve<ICustomNavigationService>().Navigate<InboxTabBarViewModel>();
            await ((InboxTabBarViewModel)app.Presenter.CurrentViewModel).LoadTabsCommand.ExecuteAsync();
            var general = app.Presenter.Open<InboxGeneralViewModel>();
            var planning = app.Presenter.Open<InboxPlanningViewModel>();
            await AppearAndLoad(planning);
            await AppearAndLoad(general);
            Assert.Equal(new[] { "M-2", "M-3" }, general.InboxMessages.Select(m => m.MessageId));
            Assert.Equal(new[] { "M-1" }, planning.InboxMessages.Select(m => m.MessageId));

            var welcome = general.InboxMessages[1];
            Assert.False(welcome.IsRead);
            await general.ItemClickCommand.ExecuteAsync(welcome);
            var detail = Assert.IsType<InboxDetailViewModel>(app.Presenter.CurrentViewModel);
            Assert.Same(welcome, detail.InboxMessage);
            await detail.CloseViewCommand.ExecuteAsync();
            general.TabAppeared();
            for (var i = 0; i < 100 && !(bool)backend["M-3"]["isRead"]; i++) await Task.Delay(20);
            Assert.True((bool)backend["M-3"]["isRead"]);

            var payment = general.InboxMessages[0];
            await general.ItemSwipedRightCommand.ExecuteAsync(payment);
            Assert.False(payment.IsRead);
            Assert.False((bool)backend["M-2"]["isRead"]);

            await general.ItemSwipedLeftCommand.ExecuteAsync(payment);
            Assert.Equal(new[] { "M-3" }, general.InboxMessages.Select(m => m.MessageId));
            Assert.Equal(ToastState.Info, app.Toasts.Shown.Last().State);
            await app.Toasts.LastAction();
            Assert.Equal(new[] { "M-2", "M-3" }, general.InboxMessages.Select(m => m.MessageId));
            Assert.False(general.EmptyViewEnabled);
        }

        /// <summary>What a tab's view does when it shows (the first time it loads the list).</summary>
        private static async Task AppearAndLoad(InboxBaseViewModel tab)
        {
            tab.TabAppeared();
            for (var i = 0; i < 100 && tab.IsRefreshing; i++) await Task.Delay(20);
        }
    }
}
