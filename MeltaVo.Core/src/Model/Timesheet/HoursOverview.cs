/*
 * Summary of one hours declaration: its number, submit status, creator and process status code.
 */
namespace MeltaVo.Core.Model.Timesheet
{
    public class HoursOverview
    {
        public long DeclarationNumber { get; set; }
        public HoursSubmitStatus Status { get; set; }
        public TimesheetCreator Creator { get; set; }

		public string ProcessStatusCode { get; set; }
	}
}
