/*
 * Payslips query by year and week, with a maxResult limit.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Finances
{
    public class PayslipsRequest
    {
        public int maxResult { get; set; }
        public int year { get; set; }
        public int week { get; set; }
    }
}
