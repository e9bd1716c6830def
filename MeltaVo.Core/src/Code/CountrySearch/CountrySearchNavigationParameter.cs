/*
 * Bundles the values passed along when navigating to country search: a selected country, the
 * allowed countries and the search scenario.
 */
using System.Collections.Generic;
using MeltaVo.Core.Code.Onboarding.Online.Common;
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Code.CountrySearch
{
    public class CountrySearchNavigationParameter
    {
        public AdminCountry SelectedCountry { get; set; }
        public List<AdminCountry> AllowedCountries { get; set; }  
        public CountrySearchScenario SearchScenario { get; set; }
    }
}
