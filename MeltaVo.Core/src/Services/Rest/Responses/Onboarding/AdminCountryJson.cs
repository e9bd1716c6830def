/*
 * Pairs a country code with its display name; the empty constructor adds no initialization.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminCountryJson
    {
        public string code { get; set; }
        public string name { get; set; }

        public AdminCountryJson()
        {
        }
    }
}
