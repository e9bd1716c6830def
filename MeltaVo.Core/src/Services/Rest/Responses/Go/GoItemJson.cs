/*
 * A code paired with its description, used for the profile lists.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoItemJson
    {
        public string code { get; set; }
        public string description { get; set; }
    }
}
