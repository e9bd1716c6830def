/*
 * A location given by city and postal code strings.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoLocationJson
    {
        public string city { get; set; }
        public string postalCode { get; set; }
    }
}
