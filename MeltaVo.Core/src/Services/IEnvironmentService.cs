/*
 * Per-environment configuration. Init is declared next to getters for app identity, API and
 * service base URLs, feature switches for optional areas, and terms and privacy URLs. The app type
 * is fetched through a method while everything else is a property.
 */
using MeltaVo.Core.Services;

namespace MeltaVo.Core.Services
{
    public interface IEnvironmentService
    {
        void Init();
        string AppUuid { get; }
        string Opco { get; }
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
        /// The booleans from here to DigitalOnboardingEnabled each switch one optional feature area
        /// on or off.
        /// </summary>
        bool GoJobsEnabled { get; }
        bool GoJobsRegistrationEnabled { get; }
        bool NotificationSettingsEnabled { get; }
        bool JobRatingEnabled { get; }
        bool NewAccountEnabled { get; }
        bool GuestModeEnabled { get; }
        bool VacanciesEnabled { get; }
        bool NetworkEnabled { get; }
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
