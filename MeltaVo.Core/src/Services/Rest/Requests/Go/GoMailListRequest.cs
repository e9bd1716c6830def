/*
 * Mail list body with a postal code, an email and job options of the Go model job option type.
 */
using MeltaVo.Core.Services.Rest.Model.Go;

namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoMailListRequest
    {
        public string? postalCode { get; set; }
        public string? email { get; set; }
        public List<GoJobOptionJson>? jobOptions { get; set; }
    }
}
