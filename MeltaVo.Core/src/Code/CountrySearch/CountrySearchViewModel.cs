using MvvmCross.ViewModels;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Navigation.Attributes;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Onboarding.Common.CountrySearch;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.CountrySearch
{
    /// <summary>
    /// The shared country search (CountrySearchActivity) for onboarding and the Go sign-up. It
    /// works as the onboarding country search and stores the choice under "StorageKeyCountrySearch"
    /// in the same shape as CountrySearchNavigationParameter, which the callers read back. The Go
    /// sign-up has no offline onboarding to fall back on, so it never offers the country-missing
    /// item.
    /// </summary>
    [Modal]
    public class CountrySearchViewModel : OnboardingCountrySearchViewModel, IMvxViewModel<CountrySearchNavigationParameter>
    {
        private CountrySearchScenario _searchScenario;

        public new static string AnalyticsComponentName => ScreenAnalytics.CountrySearch;

        public CountrySearchViewModel(IAppToastService appToastService, ITemporaryDataService temporaryDataService, IDialogService dialogService)
            : base(appToastService, temporaryDataService, dialogService)
        {
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(NavigationalListItemCountryMissingVisible) && _searchScenario == CountrySearchScenario.GoJob && NavigationalListItemCountryMissingVisible)
                {
                    NavigationalListItemCountryMissingVisible = false;
                }
            };
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public void Prepare(CountrySearchNavigationParameter parameter)
        {
            _searchScenario = parameter?.SearchScenario ?? CountrySearchScenario.DocumentIssuedCountry;
            Prepare(parameter == null ? null : new OnboardingCountrySearchNavigationParameter
            {
                SelectedCountry = parameter.SelectedCountry,
                AllowedCountries = parameter.AllowedCountries,
                SearchScenario = (Onboarding.Common.CountrySearch.CountrySearchScenario)(int)parameter.SearchScenario
            });
        }
    }
}
