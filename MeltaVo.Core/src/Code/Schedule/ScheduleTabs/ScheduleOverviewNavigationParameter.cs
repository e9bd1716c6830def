/*
 * Navigation parameter that holds an optional start date, an optional shift id and an asynchronous
 * callback taking a bool.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Code.Schedule.ScheduleTabs
{
	public class ScheduleOverviewNavigationParameter : NavigationParameters
	{
		public DateTime? StartDate { get; set; } = null;

		public long? ShiftId { get; set; } = null;

		public Func<bool, Task> IsDataOutdatedHasChanged { get; set; } = null;
	}
}
