/*
 * Enumerates seven settings categories, AllNotifications at 0 to HourRegistration at 6.
 */
namespace MeltaVo.Core.Model.AppSettings;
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
