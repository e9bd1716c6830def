/*
 * Bundles a selected admin country with the list of countries allowed for selection, passed as one
 * navigation parameter.
 */
using MeltaVo.Core.Code.Onboarding.Online.Common;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.CountrySearch
{
    public class PersonalInformationCountrySearchNavigationParameter
    {
        public AdminCountry SelectedCountry { get; set; }

        public List<AdminCountry> AllowedCountries { get; set; }
    }
}
