/*
 * JSON shape holding a single phone number string.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class GoContactDataJson
    {
        public string phone { get; set; }
    }
}
