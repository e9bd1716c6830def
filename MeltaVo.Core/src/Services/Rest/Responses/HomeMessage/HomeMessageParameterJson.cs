/*
 * One name-value parameter of a home message.
 */
namespace MeltaVo.Core.Services.Rest.Responses.HomeMessage
{
    public class HomeMessageParameterJson
    {
        public string value { get; set; }
        public string name { get; set; }
    }
}
