/*
 * Enumerates the seven settings overview menu entries, from Account at 0 to TermsAndConditions.
 */
namespace MeltaVo.Core.Code.Settings.SettingsOverview;
public enum SettingsOverViewMenuItemType
{
    Account,
    Go,
    Notifications,
    PrivacyAndSecurity,
    Language,
    ScheduleSettings,
    TermsAndConditions
}
