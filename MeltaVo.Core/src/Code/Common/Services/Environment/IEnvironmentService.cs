/*
 * Declares the contract for configuration that differs per environment and brand build. An
 * implementation is initialized once and then supplies app and company identifiers, service and
 * legal-document URLs, and feature switches. It also reports which brand build is running.
 */
namespace MeltaVo.Core.Code.Common.Services.Environment
{
    /// <summary>
    /// Brand build the app runs as; it selects the configuration values below.
    /// </summary>
    public enum AppType
    {
        Daldaren,
        TaldeVex,
        SOLNERIA,
        GO
    }

    /// <summary>
    /// Environment-specific configuration; Init must run before any of the values are read.
    /// </summary>
    public interface IEnvironmentService
    {
        void Init();

        string AppUuid { get; }
        string Opco { get; }

        /// <summary>
        /// Unlike the other configuration values, the brand is returned by a method rather than a
        /// read-only property.
        /// </summary>
        AppType GetAppType();

        string ApplicationPackageName { get; }
        string EnvironmentName { get; }
        string MobileApiBaseUrl { get; }
        string VacancyShareUrl { get; }
        string GeocodingUrl { get; }
        string GcmTrackingID { get; }
        string HockeyAppID { get; }
        string StoreURL { get; }
        /// <summary>
        /// The flags from here through DigitalOnboardingEnabled are read-only switches, and the
        /// interface offers no way to change them after Init.
        /// </summary>
        bool GoJobsEnabled { get; }
        bool GoJobsRegistrationEnabled { get; }
        bool NotificationSettingsEnabled { get; }
        bool JobRatingEnabled { get; }
        bool NewAccountEnabled { get; }
        bool GuestModeEnabled { get; }
        bool VacanciesEnabled { get; }
        bool DigitalOnboardingEnabled { get; }
        string GoVideoUrl { get; }
        string GoVideoYoutubeUrl { get; }
        string GeneralTermsUrl { get; }
        string AppTermsUrl { get; }
        string EmployeeTermsUrl { get; }
        string PrivacyStatementUrl { get; }
        string EmailEditGoProfile { get; }
        string DigitalOnboardingTermsUrl { get; }
    }
}
