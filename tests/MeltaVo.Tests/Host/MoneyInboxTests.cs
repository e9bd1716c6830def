using System.Linq;
using System.Text.Json.Nodes;
using Android.Views;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Droid.Code.Finance.FinanceTabs.Payments;
using MeltaVo.Droid.Code.Inbox.InboxDetail;
using MeltaVo.Droid.Code.Inbox.InboxTabBar;
using MeltaVo.Droid.Code.Inbox.InboxTabs;
using MeltaVo.Droid.Code.Main;
using MeltaVo.Tests.Support;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.Buttons.BottomButtons;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.ListViews.SwipeableListView;
using MileFen.Droid.Source.Molecules.TabBars;
using MileFen.Droid.Source.Molecules.Toasts;
using Xunit;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class MoneyInboxTests
    {
        // Jobs: the inbox (General tab) and the message detail with its follow-up action. The tab
        // bar's inbox button lists the user's general messages newest first; opening the unread one shows
        // its detail and marks it read in the backend; a right swipe marks a message unread; a left swipe
        // takes it from the list and the toast's undo brings it back; a long press selects a message for the
        // multi-select, whose read button marks it read; the open message's delete button takes it from the list
        // and, after the undo time, from the backend; the payment message's action opens the payments.
        [Fact]
        public void GeneralMessagesOpenSwipeAndFollowUp()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var backend = app.Store.FindUser("jan.jansen")["inbox"].AsArray();
            JsonObject Message(string id) => backend.OfType<JsonObject>().FirstOrDefault(m => (string)m["messageId"] == id);

            var main = app.WaitFor<MainActivity>();
            app.Click((View)main.FindViewById<TabBar>(R.Id.tab_bar).ToggleButtons[2]);
            app.WaitForFragment<InboxTabBarFragment>();
            var general = app.WaitForFragment<InboxGeneralFragment>().View;
            var list = general.FindViewById<SwipeableListView>(R.Id.SwipeableListView);
            var rows = app.RowsOf(general, R.Id.SwipeableListView, 2);
            Assert.Equal(new[] { "message_PaymentMessage_messageTitle", "message_FreeMessage_messageTitle" }, rows.Select(r => r.FindViewById<TitleXSTextField>(R.Id.inbox_message_header).Text));
            Assert.Equal(list.Items.Cast<InboxMessage>().Select(m => m.DateText), rows.Select(r => r.FindViewById<BodySTextField>(R.Id.inbox_message_date).Text));

            var payment = list.Items.Cast<InboxMessage>().First();
            app.Await(list.SwipeRight(payment));
            app.RunUntil(() => !(bool)Message("M-2")["isRead"], "M-2 unread in the backend");
            app.Await(list.SwipeLeft(payment));
            Assert.Equal(new[] { "message_FreeMessage_messageTitle" }, app.RowsOf(general, R.Id.SwipeableListView, 1).Select(r => r.FindViewById<TitleXSTextField>(R.Id.inbox_message_header).Text));
            app.Click((View)HostApp.ViewsOf<Toast>(main).Last().Button);
            rows = app.RowsOf(general, R.Id.SwipeableListView, 2);
            Assert.NotNull(Message("M-2"));

            HostApp.Shown(rows[0]).PerformLongClick();
            Assert.True(payment.IsSelected);
            app.Click((View)HostApp.ViewsOf<BottomButton>(main).Last());
            app.RunUntil(() => (bool)Message("M-2")["isRead"], "M-2 read in the backend");
            Assert.False((bool)Message("M-3")["isRead"]);

            app.Click(app.RowsOf(general, R.Id.SwipeableListView, 2)[1]);
            var detail = app.WaitFor<InboxDetailActivity>();
            Assert.Equal("message_FreeMessage_messageTitle", detail.FindViewById<TitleMTextField>(R.Id.inboxDetailTitle).Text);
            app.RunUntil(() => (bool)Message("M-3")["isRead"], "M-3 read in the backend");
            app.Click((View)detail.FindViewById<Header>(R.Id.inboxDetailOverlayFrame).NavigationSecondRightImageButton);
            app.WaitFor<MainActivity>();
            app.RowsOf(general, R.Id.SwipeableListView, 1);
            var undoTimeOver = System.DateTime.UtcNow.AddSeconds(10);
            app.RunUntil(() => System.DateTime.UtcNow > undoTimeOver, "the undo time");
            general.FindViewById<ListViewRefreshLayout>(R.Id.ListViewRefreshLayout).PerformRefresh();
            app.RunUntil(() => Message("M-3") == null, "M-3 deleted in the backend");
            rows = app.RowsOf(general, R.Id.SwipeableListView, 1);
            Assert.Equal("message_PaymentMessage_messageTitle", rows[0].FindViewById<TitleXSTextField>(R.Id.inbox_message_header).Text);

            app.Click(rows[0]);
            detail = app.WaitFor<InboxDetailActivity>();
            app.Click(detail.FindViewById(R.Id.inboxDetailActionButton));
            app.WaitFor<MainActivity>();
            app.RowsOf(app.WaitForFragment<PaymentFragment>().View, R.Id.payments_listview, 3);
        }

        // Job: the inbox's paging and its Planning tab. With more general messages than a page holds,
        // scrolling to the end loads the rest; the tab bar's Planning tab shows the planning messages, and
        // pulling to refresh shows one the backend received since. After each switch of tab, by a tap
        // or a swipe, the header's bulk-select button shows and its tap puts the list shown into selection mode;
        // a second tap leaves it.
        [Fact]
        public void LoadMoreAndRefreshThePlanningTab()
        {
            using var app = HostApp.Start();
            app.LogIn("jan.jansen", "Welkom123!");
            var backend = app.Store.FindUser("jan.jansen")["inbox"].AsArray();
            lock (app.Store.Lock)
                for (var i = 0; i < 20; i++)
                    backend.Add(JsonNode.Parse($$"""{ "messageId": "M-old-{{i}}", "messageType": "FREE_MESSAGE", "isNew": false, "isRead": true, "isAuditable": false, "date": "{{System.DateTime.Today.AddDays(-20 - i):yyyy-MM-dd}} 09:00:00", "parameters": [] }"""));

            var main = app.WaitFor<MainActivity>();
            app.Click((View)main.FindViewById<TabBar>(R.Id.tab_bar).ToggleButtons[2]);
            var tabs = app.WaitForFragment<InboxTabBarFragment>().View;
            var general = app.WaitForFragment<InboxGeneralFragment>().View;
            var list = general.FindViewById<SwipeableListView>(R.Id.SwipeableListView);
            app.RunUntil(() => list.ViewHolders.Count >= 20, "the first page");
            list.ScrollToPosition(list.ViewHolders.Count - 1);
            app.RowsOf(general, R.Id.SwipeableListView, 22);

            app.Click((View)tabs.FindViewById<TabBar>(R.Id.topTabBar).ToggleButtons[1]);
            var planning = app.WaitForFragment<InboxPlanningFragment>().View;
            Assert.Equal(new[] { "message_NewSchedule_messageTitle" }, app.RowsOf(planning, R.Id.inbox_tab_planning_fragment_list, 1).Select(r => r.FindViewById<TitleXSTextField>(R.Id.inbox_message_header).Text));
            lock (app.Store.Lock)
                backend.Add(JsonNode.Parse($$"""{ "messageId": "M-new", "messageType": "EXTRA_SHIFTS_AVAILABLE", "isNew": true, "isRead": false, "isAuditable": false, "date": "{{System.DateTime.Now:yyyy-MM-dd HH:mm:ss}}", "parameters": [] }"""));
            planning.FindViewById<ListViewRefreshLayout>(R.Id.inbox_tab_planning_fragment_refresh_layout).PerformRefresh();
            Assert.Equal(new[] { "message_ExtraShiftsAvailable_messageTitle", "message_NewSchedule_messageTitle" }, app.RowsOf(planning, R.Id.inbox_tab_planning_fragment_list, 2).Select(r => r.FindViewById<TitleXSTextField>(R.Id.inbox_message_header).Text));

            var header = main.FindViewById<Header>(R.Id.header);
            void TapBulkSelect(View page, int listId, bool selects)
            {
                Assert.Equal(selects ? "basic_bulk_select" : "basic_close", header.SecondRightImageButtonResource);
                app.Click((View)header.NavigationSecondRightImageButton);
                Assert.Equal(selects, page.FindViewById<SwipeableListView>(listId).InSelectionMode);
            }
            app.Click((View)tabs.FindViewById<TabBar>(R.Id.topTabBar).ToggleButtons[0]);
            TapBulkSelect(general, R.Id.SwipeableListView, true);
            TapBulkSelect(general, R.Id.SwipeableListView, false);
            var pager = tabs.FindViewById<AndroidX.ViewPager.Widget.ViewPager>(R.Id.InboxTabbarViewPager);
            pager.CurrentItem = 1;
            app.Settle();
            TapBulkSelect(planning, R.Id.inbox_tab_planning_fragment_list, true);
            pager.CurrentItem = 0;
            app.Settle();
            TapBulkSelect(general, R.Id.SwipeableListView, true);
            TapBulkSelect(general, R.Id.SwipeableListView, false);
        }
    }
}
