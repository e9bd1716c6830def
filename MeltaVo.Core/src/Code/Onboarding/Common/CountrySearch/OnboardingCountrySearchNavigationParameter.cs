/*
 * Bundles what the country search screen needs: the country currently selected, the countries it
 * may choose from, and which of two form fields the search is filling.
 */
namespace MeltaVo.Core.Code.Onboarding.Common.CountrySearch
{
    using MeltaVo.Core.Code.Onboarding.Online.Common;
    using System.Collections.Generic;

    public class OnboardingCountrySearchNavigationParameter
    {
        public AdminCountry SelectedCountry { get; set; }

        public List<AdminCountry> AllowedCountries { get; set; }

        public CountrySearchScenario SearchScenario { get; set; }
    }

    public enum CountrySearchScenario
    {
        PersonalInformationAddress,
        DocumentIssuedCountry
    }
}
