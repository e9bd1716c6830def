/*
 * Reply to applying for one job, with the outcome as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoApplyJobResponse : BaseResponse
    {
        public string jobApplyResult { get; set; }
    }
}
