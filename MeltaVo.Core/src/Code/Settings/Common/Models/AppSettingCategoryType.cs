namespace MeltaVo.Core.Code.Settings.Common.Models;
/// <summary>
/// The same members exist in MeltaVo.Core.Model.AppSettings; the two enums are distinct types and
/// do not convert implicitly.
/// </summary>
public enum AppSettingCategoryType
{
    AllNotifications,
    FinanceNotifications,
    PlanningNotifications,
    TouchId,
    ScheduleExport,
    Go,
    HourRegistration
}
