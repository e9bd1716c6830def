/*
 * Request body setting the language, given as a single string.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Appdevice
{
    public class SetLanguageRequest
    {
        public string? language { get; set; }
    }
}
