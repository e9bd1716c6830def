/*
 * Holds a single income position value as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminSroiJson
    {
        public string incomePosition { get; set; }
    }
}
