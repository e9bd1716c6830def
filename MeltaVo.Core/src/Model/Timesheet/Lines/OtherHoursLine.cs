namespace MeltaVo.Core.Model.Timesheet.Lines
{
	/// <summary>
	/// Implementation of <see cref="HoursLine"/> for a communication line
	/// </summary>
	public class OtherHoursLine : HoursLine
	{
	}
}
