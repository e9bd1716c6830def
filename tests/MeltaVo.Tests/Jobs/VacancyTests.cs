using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MileFen.Core.Enums;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyForm;
using MeltaVo.Core.Code.Vacancies.VacanciesDirectApplyThankYou;
using MeltaVo.Core.Code.Vacancies.VacanciesLocationSearch;
using MeltaVo.Core.Code.Vacancies.VacanciesRefinedSearch;
using MeltaVo.Core.Code.Vacancies.VacanciesTabBar;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Tests.Support;
using Xunit;

namespace MeltaVo.Tests.Jobs
{
    [Collection(AppCollection.Name)]
    public class VacancyTests
    {
        // Jobs: vacancy search results, refine search (issue 15). The results tab lists the open
        // vacancies newest first (the expired one left out); the filter opens the refined search, where
        // a keyword and a city picked on the location page (an unknown one is marked) narrow the search, and its result button brings the narrowed list back.
        [Fact]
        public async Task SearchResultsThenRefine()
        {
            await using var app = await AppHarness.StartAsync();
            await app.Resolve<ICustomNavigationService>().Navigate<VacanciesTabBarSubViewModel>();
            await ((VacanciesTabBarSubViewModel)app.Presenter.CurrentViewModel).LoadTabsCommand.ExecuteAsync();
            var results = app.Presenter.Open<VacanciesResultSubViewModel>();
            results.TabAppeared();
            await Until(() => !results.IsRefreshing && results.VacancyItems.Count > 0);
            Assert.Equal(new[] { "V-101", "V-103", "V-102", "V-104" }, results.VacancyItems.Select(v => v.Id));

            await results.FilterCommand.ExecuteAsync();
            var refine = Assert.IsType<VacanciesRefinedSearchViewModel>(app.Presenter.CurrentViewModel);
            refine.FunctionOrKeywordsUserInput = "restaurant";
            await Until(() => !refine.IsSearchButtonDisabled);
            await refine.OpenLocationSearchPageCommand.ExecuteAsync();
            var location = Assert.IsType<VacanciesLocationSearchViewModel>(app.Presenter.CurrentViewModel);
            location.LocationUserInput = "Nergenshuizen";
            await location.LocationInputFieldKeyboardReturnButtonClickCommand.ExecuteAsync();
            Assert.Equal(InputFieldContentState.HintMessageNegative, location.ContentStateInputFieldLocation);
            location.LocationUserInput = "Utr";
            await Until(() => location.LocationSuggestions.Count > 0);
            await location.LocationSuggestionClickCommand.ExecuteAsync(Assert.Single(location.LocationSuggestions, l => l.Text == "Utrecht"));
            Assert.Same(refine, app.Presenter.CurrentViewModel);
            refine.ViewAppeared();
            await Until(() => refine.LocationUserInput == "Utrecht" && !refine.IsSearchButtonDisabled);
            await refine.OpenVacanciesResultPageCommand.ExecuteAsync();
            await refine.OpenResultPageNotifyTask.Task;

            Assert.Same(results, app.Presenter.Open<VacanciesResultSubViewModel>());
            Assert.IsNotType<VacanciesRefinedSearchViewModel>(app.Presenter.CurrentViewModel);
            results.ViewAppeared();
            await Until(() => results.VacancyItems.Count == 1);
            Assert.Equal("V-103", results.VacancyItems.Single().Id);
        }

        // Jobs: vacancy detail save/unsave and direct apply with the form (issue 15). From the results a
        // vacancy opens; saving it reaches the backend's saved list on the next push sync (as 001's timer
        // runs it) and un-saving takes it off; Apply opens the form with the user's contact data, a
        // malformed phone number keeps Apply disabled, and a sent application shows the thank-you page
        // and is kept with its motivation.
        [Fact]
        public async Task DetailSaveUnsaveAndDirectApply()
        {
            await using var app = await AppHarness.StartAsync();
            await app.LogInAsync("sanne.student", "Student123!");
            var user = app.Store.FindUser("sanne.student");
            await app.Resolve<ICustomNavigationService>().Navigate<VacanciesTabBarSubViewModel>();
            await ((VacanciesTabBarSubViewModel)app.Presenter.CurrentViewModel).LoadTabsCommand.ExecuteAsync();
            var results = app.Presenter.Open<VacanciesResultSubViewModel>();
            results.TabAppeared();
            await Until(() => !results.IsRefreshing && results.VacancyItems.Count > 0);

            await results.VacancyItemClickCommand.ExecuteAsync(results.VacancyItems.First(v => v.Id == "V-101"));
            var detail = Assert.IsType<VacanciesDetailViewModel>(app.Presenter.CurrentViewModel);
            await Until(() => detail.VacancyItem?.Title == "Orderpicker");
            detail.VacancyItem.Saved = true;
            await detail.VacancySavedCommand.ExecuteAsync();
            await app.Resolve<IPushSyncManager>().Sync(null);
            Assert.Equal("V-101", (string)Assert.Single(user["savedVacancies"].AsArray()));
            detail.VacancyItem.Saved = false;
            await detail.VacancySavedCommand.ExecuteAsync();
            await app.Resolve<IPushSyncManager>().Sync(null);
            Assert.Empty(user["savedVacancies"].AsArray());

            await Until(() => !detail.IsApplyButtonDisabled);
            await detail.ApplyCommand.ExecuteAsync();
            await detail.GetCanApplyNotifyTask.Task;
            var form = Assert.IsType<VacanciesDirectApplyFormViewModel>(app.Presenter.CurrentViewModel);
            Assert.Equal("sanne@example.nl", form.EmailText);
            form.PhoneNumberText = "06-12";
            Assert.True(form.IsApplyButtonDisabled);
            form.PhoneNumberText = "0612345678";
            form.MotivationText = "Ik heb al twee jaar ervaring als orderpicker.";
            Assert.False(form.IsApplyButtonDisabled);
            await form.SendApplicationCommand.ExecuteAsync();
            await form.SendApplicationTask.Task;
            Assert.IsType<VacanciesDirectApplyThankYouViewModel>(app.Presenter.CurrentViewModel);
            var application = user["applications"].AsArray().Last();
            Assert.Equal("V-101", (string)application["vacancyId"]);
            Assert.Equal("Ik heb al twee jaar ervaring als orderpicker.", (string)application["motivation"]);
        }

        private static async Task Until(System.Func<bool> condition)
        {
            for (var i = 0; i < 150 && !condition(); i++) await Task.Delay(20);
            Assert.True(condition());
        }
    }
}
