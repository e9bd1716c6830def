/*
 * Request body for the may-delete check, carrying only a language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Account
{
    public class MayDeleteAccountRequest
    {
        public string? languageType { get; set; }
    }
}
