/*
 * Confirm body listing shift identifiers, each pairing a shift id with its call-up id.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Shifts
{
    public class ShiftsConfirmRequest
    {
        public List<ShiftIdentifiersJson>? identifiers { get; set; }
    }

    public class ShiftIdentifiersJson
    {
        public long id { get; set; }
        public long callUpId { get; set; }
    }
}
