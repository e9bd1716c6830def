using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.LanguageSelection;
using MeltaVo.Core.Code.PrivacyStatement;
using MeltaVo.Tests.Support;
using Xunit;
using HomeMessage = MeltaVo.Core.Code.Home.Models.HomeMessage;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class HomeTests
    {
        // Job: home feed (issue 12). After login and PIN, home lists a card per message of GET
        // home/messages; hiding one removes it, and it stays hidden after a refresh.
        [Fact]
        public async Task HomeFeedShowsServerCardsAndHidesOne()
        {
            await using var app = await AppHarness.StartAsync();
            var jan = app.Store.FindUser("jan.jansen");
            ((JsonArray)jan["homeMessages"]).Add(JsonNode.Parse(
                "{ \"messageId\": \"HM-9\", \"messageType\": \"GO_JOBS_AVAILABLE\", \"date\": \"2026-01-05T10:00:00\", \"parameters\": [] }"));
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            var home = Assert.IsType<HomeSubViewModel>(app.Presenter.CurrentViewModel);

            var cards = home.Items.OfType<HomeMessage>().Where(m => m.LegacyMessageIdentifier?.StartsWith("HM-") == true).ToList();
            Assert.Equal(new[] { "HM-1", "HM-9" }, cards.Select(c => c.LegacyMessageIdentifier).OrderBy(x => x));
            Assert.Equal("basic_megaphone", cards.Single(c => c.LegacyMessageIdentifier == "HM-1").ImageButtonImageResource);

            await cards.Single(c => c.LegacyMessageIdentifier == "HM-1").LeftButtonClickCommand.ExecuteAsync();
            await home.RefreshAsyncCommand.ExecuteAsync();
            Assert.Equal(new[] { "HM-9" }, home.Items.OfType<HomeMessage>().Select(m => m.LegacyMessageIdentifier).Where(id => id?.StartsWith("HM-") == true));
        }

        // Job: first-visit language (issue 12). A non-option click changes nothing; English + Continue
        // sends the device's preference and the next start does not ask again.
        [Fact]
        public async Task LanguageChoiceOnFirstVisit()
        {
            await using var app = await AppHarness.StartAsync();
            var modal = Assert.IsType<LanguageSelectionModalViewModel>(app.Presenter.CurrentViewModel);
            var dutchButton = modal.ButtonText;
            await modal.LanguageClickedCommand.ExecuteAsync(42);
            Assert.Equal(dutchButton, modal.ButtonText);

            await modal.LanguageClickedCommand.ExecuteAsync(modal.LanguageOptions[1]);
            Assert.NotEqual(dutchButton, modal.ButtonText);
            await modal.ContinueCommand.ExecuteAsync();

            Assert.Equal("en-US", app.Store.DeviceLanguages["test-device-1"]);
            Assert.IsType<HomeSubViewModel>(app.Presenter.CurrentViewModel);
            await app.RestartAsync();
            Assert.DoesNotContain(typeof(LanguageSelectionModalViewModel), app.Presenter.Shown);
        }

        // Job: accept a changed privacy statement (issue 12). Home shows the modal when GET
        // account/privacyStatement/changed says so; accepting posts the acceptance and closes it.
        [Fact]
        public async Task AcceptChangedPrivacyStatement()
        {
            await using var app = await AppHarness.StartAsync();
            var jan = app.Store.FindUser("jan.jansen");
            jan["privacyStatementChanged"] = true;
            await app.LogInWithPincodeAsync("jan.jansen", "Welkom123!");
            var modal = Assert.IsType<PrivacyStatementModalViewModel>(await app.WaitForAsync<PrivacyStatementModalViewModel>());

            modal.PositiveButtonClickCommand.Execute();
            await modal.AcceptPrivacyStatementTask.Task;

            Assert.False((bool)jan["privacyStatementChanged"]);
            Assert.IsType<HomeSubViewModel>(app.Presenter.CurrentViewModel);
        }
    }
}
