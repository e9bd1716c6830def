using MeltaVo.Core.Model.Timesheet;

namespace MeltaVo.Core.Services
{
    public interface ITimesheetService
    {
        List<TimesheetWeek> GetWeeks();

        Task GetMetadataAsync(TimesheetWeek week, Func<TimesheetData, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task SendTimesheetWeek(TimesheetData timesheet, bool returnUpdatedWeek, bool validateContractHours, Func<TimesheetUpdateResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task SaveTimesheetWeek(TimesheetData timesheet, bool returnUpdatedWeek, Func<TimesheetUpdateResult, Task> onSuccess, Func<ServiceStatus, Task> onFailure);

        Task GetTimesheetWeeks(Func<List<TimesheetSubmitWeek>, Task> onSuccess, Func<ServiceStatus, Task> onFailure, int year = 0, int week = 0);

        Task GetTimesheetWeek(Func<TimesheetSubmitWeek, Task> onSuccess, Func<ServiceStatus, Task> onFailure, int year, int week);
    }
}
