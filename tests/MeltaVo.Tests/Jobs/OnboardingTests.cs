using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Core.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class OnboardingTests
    {
        // Jobs: preboarding steps and checks, then the onboarding overview (issue 16). The introduction
        // loads the process and leads through the steps to the checks: the digital route, the country
        // that issued the ID (one not in the list is not taken), the terms (Start stays disabled until
        // accepted); Start selects the online process in the backend and the overview shows its timeline.
        [Fact]
        public async Task PreboardingChecksThenOverviewTimeline()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("jan.jansen", "Welkom123!");
            var onboarding = app.Store.FindUser("jan.jansen")["onboarding"];
            var navigation = app.Resolve<ICustomNavigationService>();
            await navigation.Navigate<PreboardingIntroductionViewModel>();
            var intro = Assert.IsType<PreboardingIntroductionViewModel>(app.Presenter.CurrentViewModel);
            await Until(() => !intro.ShowBlockingLoader);
            await intro.OnlineOnboardingCommand.ExecuteAsync();
            await Assert.IsType<PreboardingIntroStepsViewModel>(app.Presenter.CurrentViewModel).OnlineOnboardingCommand.ExecuteAsync();

            var tabBar = Assert.IsType<PreboardingTabBarViewModel>(app.Presenter.CurrentViewModel);
            await tabBar.LoadTabsCommand.ExecuteAsync();
            await app.Presenter.Open<PreboardingSelectionViewModel>().StartPreboardingCheckClickCommand.ExecuteAsync();
            await Until(() => tabBar.CurrentIndex == 1);

            var country = app.Presenter.Open<PreboardingDocumentIssuedCountrySubViewModel>();
            country.TabAppeared();
            await Until(() => country.LoaderTask?.IsCompleted == true);
            country.CountryValue = "Narnia";
            await country.ButtonClickedCommand.ExecuteAsync();
            Assert.Equal(1, tabBar.CurrentIndex);
            country.CountryValue = "Nederland";
            await country.ButtonClickedCommand.ExecuteAsync();
            await Until(() => tabBar.CurrentIndex == 2);
            Assert.Equal("NL", (string)onboarding["idCountry"]);

            var terms = app.Presenter.Open<PreboardingTermsViewModel>();
            Assert.True(terms.IsButtonDisabled);
            terms.TermsAccepted = true;
            Assert.False(terms.IsButtonDisabled);
            await terms.ButtonStartClickCommand.ExecuteAsync();
            await terms.LoaderTask.Task;
            Assert.Equal("ONLINE", (string)onboarding["step"]);

            var overview = Assert.IsType<OnlineOnboardingOverviewViewModel>(app.Presenter.CurrentViewModel);
            await Until(() => overview.Items.Count > 1);
        }

        private static async Task Until(System.Func<bool> condition)
        {
            for (var i = 0; i < 150 && !condition(); i++) await Task.Delay(20);
            Assert.True(condition());
        }
    }
}
