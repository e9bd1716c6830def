/*
 * Enumerates the five terms documents, with General as value 0 and the default.
 */
namespace MeltaVo.Core.Code.Settings.SettingsTermsAndConditions;

public enum TermsAndConditionsType
{
    General,
    Employee,
    App,
    PrivacyStatement,
    DigitalOnboarding
}
