/*
 * Holds a named event's time span, location and description, filled by ShiftsMapper.CreateEvent.
 */
namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ShiftEvent
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate   { get; set; }
        public string   Name      { get; set; }
        public string   Location  { get; set; }
        public string   Description { get; set; }
    }
}
