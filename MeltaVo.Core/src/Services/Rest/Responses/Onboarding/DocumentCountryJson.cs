/*
 * Extends AdminCountryJson with description texts for passport and ID card.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class DocumentCountryJson : AdminCountryJson
    {
        public string descriptionPassport { get; set; }
        public string descriptionIdCard { get; set; }
    }
}
