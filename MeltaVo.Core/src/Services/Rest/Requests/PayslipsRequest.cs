/*
 * Request payload for payslips: result cap plus year and week.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class PayslipsRequest
    {
        public int maxResult { get; set; }

        public int year { get; set; }

        public int week { get; set; }
    }
}
