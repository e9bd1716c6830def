using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Finances.FinancesTabBar;
using MeltaVo.Core.Code.Finances.FinancesTabs;
using MeltaVo.Core.Code.Finances.FinanancesPreview;
using MeltaVo.Core.Code.HolidayBalance;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class FinanceTests
    {
        // Job: finances (issue 14). The finance tab bar opens its three tabs; payments list newest
        // first; a payslip opens as a PDF preview; annual statements list by year and open the same way.
        [Fact]
        public async Task PaymentsPayslipsAndAnnualStatements()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("jan.jansen", "Welkom123!");
            await app.Resolve<ICustomNavigationService>().Navigate<FinancesTabBarSubViewModel>();
            await ((FinancesTabBarSubViewModel)app.Presenter.CurrentViewModel).LoadTabsCommand.ExecuteAsync();

            var payments = app.Presenter.Open<PaymentsSubViewModel>();
            await payments.RefreshAsyncCommand.ExecuteAsync();
            Assert.Equal(new[] { 512.40m, 498.10m, 24.80m }, payments.Items.Select(p => p.Amount));
            Assert.Equal("J. Jansen", payments.Items[0].Benificiant);
            Assert.False(payments.EnableLoadMore || payments.EmptyViewEnabled);

            var payslips = app.Presenter.Open<PayslipsSubViewModel>();
            await payslips.RefreshAsyncCommand.ExecuteAsync();
            Assert.Equal(new long[] { 8101, 8102 }, payslips.Items.Select(p => p.DocumentId));
            await payslips.DownloadPayslipAsyncCommand.ExecuteAsync(payslips.Items[1]);
            await payslips.DownloadTask.Task;
            await AssertPdfPreviewShown(app);

            var statements = app.Presenter.Open<AnnualStatementsSubViewModel>();
            await statements.RefreshAsyncCommand.ExecuteAsync();
            Assert.Equal(new[] { 2025, 2024 }, statements.Items.Select(s => s.FiscalYear));
            await statements.DownloadAnnualStatementAsyncCommand.ExecuteAsync(statements.Items[0]);
            await statements.DownloadTask.Task;
            await AssertPdfPreviewShown(app);
        }

        // Job: holiday balance (issue 14): opening it loads the balance per payroll administration.
        [Fact]
        public async Task HolidayBalanceShowsHoursAndAmount()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("jan.jansen", "Welkom123!");
            lock (app.Store.Lock) app.Store.FindUser("jan.jansen")["holidayBalances"].AsArray().Add(new JsonObject
            {
                ["holidayHours"] = 8, ["holidayAmount"] = 100.5, ["namePaymentAdministration"] = "Payroll Zuid",
                ["referenceDate"] = "2026-12-01", ["key"] = "HB-2", ["hourTariff"] = 12.56
            });
            await app.Resolve<ICustomNavigationService>().Navigate<HolidayBalanceViewModel>();
            var balance = Assert.IsType<HolidayBalanceViewModel>(app.Presenter.CurrentViewModel);
            for (var i = 0; i < 100 && balance.IsRefreshing; i++) await Task.Delay(20);

            Assert.Equal(new[] { "uitzendbureau Midden", "payroll Zuid" }, balance.Items.Select(b => b.NamePaymentAdministration));
            Assert.Equal(new[] { 42.5m, 8m }, balance.Items.Select(b => b.HolidayHours));
            Assert.Equal(612.35m, balance.Items[0].HolidayAmount);
            Assert.False(balance.EmptyViewEnabled);
        }

        private static async Task AssertPdfPreviewShown(AppHarness app)
        {
            var preview = Assert.IsType<FinancesPreviewViewModel>(app.Presenter.CurrentViewModel);
            for (var i = 0; i < 50 && string.IsNullOrEmpty(preview.AttachmentFilePath); i++) await Task.Delay(20);
            Assert.StartsWith("%PDF", File.ReadAllText(preview.AttachmentFilePath));
            await preview.ClosePageCommand.ExecuteAsync();
        }
    }
}
