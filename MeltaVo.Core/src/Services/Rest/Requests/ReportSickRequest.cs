/*
 * Sickness report body: first sick day and time, expected recovery date, phone number and sickness
 * type, all plain strings, so the caller sets their formats.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class ReportSickRequest
    {
        public string? firstSicknessDay { get; set; }
        public string? firstSicknessTime { get; set; }
        public string? expectedRecoveryDate { get; set; }
        public string? phoneNumber { get; set; }
        public string? sicknessType { get; set; }
    }
}
