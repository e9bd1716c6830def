/*
 * Scenarios in which a country search is opened.
 */
namespace MeltaVo.Core.Code.CountrySearch
{
    public enum CountrySearchScenario
    {
        PersonalInformationAddress,
        DocumentIssuedCountry,
        GoJob
    }
}
