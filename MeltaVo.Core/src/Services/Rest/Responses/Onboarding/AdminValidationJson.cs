/*
 * One validation error: the field it concerns and an error code.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminValidationJson
    {
        public string fieldName { get; set; }
        public string errorCode { get; set; }
    }
}
