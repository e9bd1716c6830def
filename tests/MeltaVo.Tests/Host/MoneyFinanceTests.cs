using System.IO;
using System.Linq;
using Android.Views;
using MeltaVo.Droid.Code.Finance.FinancePreview;
using MeltaVo.Droid.Code.Finance.FinanceTabBar;
using MeltaVo.Droid.Code.Finance.FinanceTabs;
using MeltaVo.Droid.Code.Finance.FinanceTabs.Payments;
using MeltaVo.Tests.Support;
using Microsoft.Maui;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ExpansionPanels;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.TabBars;
using Xunit;
using ImageButton = MileFen.Droid.Source.Molecules.Buttons.ImageButtons.ImageButton;
using R = MeltaVo.Droid.Resource;

namespace MeltaVo.Tests.Host
{
    [Collection(AppCollection.Name)]
    public class MoneyFinanceTests
    {
        // Jobs: finance tabs and the external payroll link, payments, payslips (list, open, share) and annual
        // statements (list, open, share). The flyout's payments item opens the finance tabs on
        // payments; the payroll block's button opens the payroll URL the backend hands out; the header's help
        // button opens the quick support questions (its X and the back key close them); holiday balance opened
        // through the flyout shows no help button, back on finance it shows again; the tab bar moves to
        // the other tabs; each tab lists the user's items, a page at a time (scrolled to the end, payments and
        // payslips show the next page's, once even when scrolled there twice before it arrives); a row's download
        // button opens its PDF in the preview, its share button shares it.
        [Fact]
        public void PaymentsPayslipsAndAnnualStatementsFromTheFlyout()
        {
            using var app = HostApp.Start();
            var jan = app.Store.FindUser("jan.jansen");
            for (var i = 0; i < 20; i++)
            {
                var day = System.DateTime.Today.AddDays(-23 - 7 * i);
                jan["payments"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse($$"""{ "paymentDate": "{{day:yyyy-MM-dd}}T00:00:00", "amount": {{100 + i}}, "description": "Loon", "bankNumber": "NL91ABNA0417164300", "beneficiant": "J. Jansen" }"""));
                jan["payslips"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse($$"""{ "fiscalYear": {{System.Globalization.ISOWeek.GetYear(day)}}, "period": {{System.Globalization.ISOWeek.GetWeekOfYear(day)}}, "periodType": "W", "creationDate": "{{day:yyyy-MM-dd}}", "creationWeek": 1, "documentId": {{8300 + i}}, "payslipStatus": "NEW" }"""));
            }
            app.LogIn("jan.jansen", "Welkom123!");
            var logged = DeviceLog.Entries.Count;
            app.OpenFlyoutItem("navigation_finance_payments_message");

            var tabs = app.WaitForFragment<FinanceTabFragment>();
            var payments = app.WaitForFragment<PaymentFragment>();
            var paymentRows = app.RowsOf(payments.View, R.Id.payments_listview, 20);
            Assert.Equal(new[] { "512,40", "498,10", "24,80" }, paymentRows.Take(3).Select(r => r.FindViewById<ExpansionPanel>(R.Id.paymentsExpansionPanel).CollapsedTitleText));
            var paymentList = payments.View.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(R.Id.payments_listview);
            paymentList.ScrollToPosition(paymentList.ViewHolders.Count - 1);
            paymentRows = app.ScrollToEnd(payments.View, R.Id.payments_listview, 23);
            app.Settle();
            Assert.Equal(23, paymentList.ViewHolders.Count);
            Assert.Equal(23, paymentRows.Select(r => r.FindViewById<ExpansionPanel>(R.Id.paymentsExpansionPanel).CollapsedTitleText).Distinct().Count());

            app.Click(tabs.View.FindViewById(R.Id.FinanceTab_ExternalPayrollButton));
            Assert.Contains(DeviceLog.Entries.Skip(logged), e => e.StartsWith("Browser: open https://example.org/payroll?"));
            var main = app.WaitFor<MeltaVo.Droid.Code.Main.MainActivity>();
            MeltaVo.Droid.Source.Layouts.Dialogs.QuickSupportDialog quickSupport = null;
            app.Click(main.FindViewById<Header>(R.Id.header).NavigationSecondRightImageButton as View);
            app.RunUntil(() => (quickSupport = Android.App.Dialog.Showing.OfType<MeltaVo.Droid.Source.Layouts.Dialogs.QuickSupportDialog>().SingleOrDefault()) != null, "the quick support");
            app.Click(HostApp.Descendants(quickSupport.Window.DecorView).OfType<Android.Widget.TextView>().First(v => v.Text == "X"));
            Assert.DoesNotContain(quickSupport, Android.App.Dialog.Showing);
            app.OpenFlyoutItem("navigation_timesheet_holidaybalance_message");
            app.WaitForFragment<MeltaVo.Droid.Code.HolidayBalance.HolidayBalanceFragment>();
            Assert.False(((View)main.FindViewById<Header>(R.Id.header).NavigationSecondRightImageButton).IsShown);
            app.Back();
            app.Click(main.FindViewById<Header>(R.Id.header).NavigationSecondRightImageButton as View);
            app.RunUntil(() => (quickSupport = Android.App.Dialog.Showing.OfType<MeltaVo.Droid.Source.Layouts.Dialogs.QuickSupportDialog>().SingleOrDefault()) != null, "the quick support again");
            app.Back();
            Assert.DoesNotContain(quickSupport, Android.App.Dialog.Showing);

            var tabBar = tabs.View.FindViewById<TabBar>(R.Id.FinanceTab_TopTabBar);
            app.Click((View)tabBar.ToggleButtons[1]);
            var payslips = app.WaitForFragment<PayslipFragment>();
            var payslipRows = app.RowsOf(payslips.View, R.Id.payslips_listview, 20);
            Assert.All(payslipRows, r => Assert.StartsWith("week ", r.FindViewById<TitleSTextField>(R.Id.payslip_period).Text, System.StringComparison.OrdinalIgnoreCase));
            payslipRows = app.ScrollToEnd(payslips.View, R.Id.payslips_listview, 22);
            Assert.Equal(22, payslipRows.Select(r => r.FindViewById<TitleSTextField>(R.Id.payslip_period).Text).Distinct().Count());
            app.Click(payslipRows[1].FindViewById<ImageButton>(R.Id.payslip_button_download));
            app.ClosePdfPreview();
            app.Click(payslipRows[0].FindViewById<ImageButton>(R.Id.payslip_button_more));
            Assert.Contains(DeviceLog.Entries.Skip(logged), e => e.StartsWith("Share: file") && e.Contains(".pdf"));

            app.Click((View)tabBar.ToggleButtons[2]);
            var statements = app.WaitForFragment<AnnualStatementFragment>();
            var statementRows = app.RowsOf(statements.View, R.Id.annualstatements_listview, 2);
            Assert.EndsWith("2025", statementRows[0].FindViewById<TitleSTextField>(R.Id.annualStatementHeader).Text);
            Assert.EndsWith("2024", statementRows[1].FindViewById<TitleSTextField>(R.Id.annualStatementHeader).Text);
            app.Click(statementRows[0].FindViewById<ImageButton>(R.Id.imageButtonDownload));
            app.ClosePdfPreview();
            app.Click(statementRows[1].FindViewById<ImageButton>(R.Id.imageButtonShare));
            Assert.Contains(DeviceLog.Entries.Skip(logged), e => e.StartsWith("Share: file") && e.Contains("2024"));
        }

        // Job: holiday balance. A user without holiday balance sees the list's empty text in the
        // list's place; pulling to refresh shows the balances the backend has since, per payroll administration.
        [Fact]
        public void HolidayBalanceShowsAndRefreshes()
        {
            using var app = HostApp.Start();
            var balances = app.Store.FindUser("jan.jansen")["holidayBalances"].AsArray();
            var seeded = balances.Single().DeepClone();
            balances.Clear();
            app.LogIn("jan.jansen", "Welkom123!");
            app.OpenFlyoutItem("navigation_timesheet_holidaybalance_message");

            var balance = app.WaitForFragment<MeltaVo.Droid.Code.HolidayBalance.HolidayBalanceFragment>().View;
            var list = balance.FindViewById<View>(R.Id.absence);
            var empty = HostApp.Descendants(balance).OfType<MileFen.Droid.Source.Molecules.EmptyViews.EmptyView>().SingleOrDefault();
            app.RunUntil(() => empty?.IsShown == true, "the empty text");
            Assert.Equal("holidaybalance_noholidaybalances_message", empty.DescriptionText);
            Assert.False(list.IsShown);

            lock (app.Store.Lock)
            {
                balances.Add(seeded);
                balances.Add(System.Text.Json.Nodes.JsonNode.Parse(
                    """{ "holidayHours": 8, "holidayAmount": 100.5, "namePaymentAdministration": "Payroll Zuid", "referenceDate": "2026-12-01", "key": "HB-2", "hourTariff": 12.56 }"""));
            }
            balance.FindViewById<MileFen.Droid.Source.Molecules.ListViews.ListViewRefreshLayout>(R.Id.refreshlayout).PerformRefresh();
            var rows = app.RowsOf(balance, R.Id.absence, 2);
            Assert.Equal(new[] { "uitzendbureau Midden", "payroll Zuid" }, rows.Select(r => r.FindViewById<TitleSTextField>(R.Id.holidaybalance_name).Text));
            Assert.StartsWith("42,5 ", rows[0].FindViewById<TitleMTextField>(R.Id.holidaybalance_hours).Text);
            Assert.StartsWith("8 ", rows[1].FindViewById<TitleMTextField>(R.Id.holidaybalance_hours).Text);
            Assert.True(list.IsShown && !empty.IsShown);
        }
    }

    /// <summary>Steps the money area's tests share.</summary>
    internal static class MoneySteps
    {
        /// <summary>The item views of the list with that id, once it shows the expected number of rows.</summary>
        public static System.Collections.Generic.List<Android.Views.View> RowsOf(this HostApp app, Android.Views.View root, int listId, int count)
        {
            var list = root.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(listId);
            app.RunUntil(() => list.ViewHolders.Count == count, $"{count} rows");
            return list.ViewHolders.Select(h => h.ItemView).ToList();
        }

        /// <summary>Scrolls the list to its last row, as the user does, and returns its rows once it shows the expected number.</summary>
        public static System.Collections.Generic.List<Android.Views.View> ScrollToEnd(this HostApp app, Android.Views.View root, int listId, int count)
        {
            var list = root.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(listId);
            list.ScrollToPosition(list.ViewHolders.Count - 1);
            return app.RowsOf(root, listId, count);
        }

        /// <summary>The PDF preview on top shows a PDF; its close button closes it.</summary>
        public static void ClosePdfPreview(this HostApp app)
        {
            var preview = app.WaitFor<FinancePreviewActivity>();
            app.RunUntil(() => !string.IsNullOrEmpty(preview.AttachmentFilePath), "the PDF");
            Assert.StartsWith("%PDF", File.ReadAllText(preview.AttachmentFilePath));
            Assert.Equal(preview.ViewModel.ScreenTitle, Assert.IsType<string>(preview.FindViewById<Header>(R.Id.finance_preview_header).NavigationBarTitle));
            app.Click(preview.FindViewById<Header>(R.Id.finance_preview_header).NavigationLeftImageButton as Android.Views.View);
            app.RunUntil(() => preview.IsFinishing || preview.IsDestroyed, "the preview to close");
        }
    }
}
