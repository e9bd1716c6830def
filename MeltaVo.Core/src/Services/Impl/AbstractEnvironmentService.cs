/*
 * Reads app configuration through a key lookup that subclasses supply, copies each value into a
 * private field once in Init, and exposes the cached copies as read-only properties and
 * feature-toggle flags. Init must run before any property is read: until then the string
 * properties return null and the toggle properties throw NullReferenceException, because they call
 * Equals on a null field. Values are not read again later, so a changed setting shows up only
 * after Init runs again and overwrites the fields. The app type is derived from the opco value in
 * the same Init pass.
 */
namespace MeltaVo.Core.Services.Impl {
    /// <summary>
    /// Subclasses supply the platform lookup and the package name; the caching and toggle parsing
    /// happen here.
    /// </summary>
    public abstract class AbstractEnvironmentService : IEnvironmentService {
        /// <summary>
        /// A toggle is on only when its stored value equals this string exactly, using ordinal,
        /// case-sensitive comparison: "enable" is on, while "Enable", "enabled" or an empty value
        /// are off.
        /// </summary>
        private const string FeatureToggleEnabled = "enable";
        private const string OpcoMetadataKey = "Opco";
        private const string EnvironmentMetadataKey = "EnvironmentName";
        private const string MobileApiBaseUrlMetadataKey = "MobileApiBaseUrl";
        private const string VacancyShareUrlKey = "VacancyShareUrl";
        private const string GeocodingUrlMetaDataKey = "GeocodingUrl";
        private const string GcmTrackingIDMetadataKey = "GcmTrackingID";
        private const string HockeyAppIDMetadataKey = "HockeyAppID";
        private const string StoreURLMetadataKey = "StoreURL";
        private const string FeatureToggleGoJobsMetadataKey = "FeatureToggleStudentJobs";
        private const string FeatureToggleGoJobsRegistrationMetadataKey = "FeatureToggleStudentJobsRegistration";
        private const string FeatureToggleNotificationSettingsMetadataKey = "FeatureToggleNotifications";
        private const string FeatureToggleJobRatingMetadataKey = "FeatureToggleJobRating";
        private const string FeatureToggleNewAccountMetadataKey = "FeatureToggleNewAccount";
        private const string FeatureToggleGuestMetadataKey = "FeatureToggleGuest";
        private const string FeatureToggleVacanciesMetadataKey = "FeatureToggleVacancies";
        private const string FeatureToggleNetworkMetadataKey = "FeatureToggleNetwork";
        private const string FeatureToggleDigitalOnboardingMetadataKey = "FeatureToggleDigitalOnboarding";
        private const string OpcoDaldarenString = "solneria";
        /// <summary>
        /// AppUuid returns this constant directly, so it needs no Init call.
        /// </summary>
        private const string AppUuidValue = "DNA";

        private const string GoVideoURL = "GoVideoURL";
        private const string GoVideoYoutubeURL = "GoVideoYoutubeURL";

        private const string GeneralTerms = "GeneralTerms";
        private const string AppTerms = "AppTerms";
        private const string EmployeeTerms = "EmployeeTerms";
        private const string PrivacyStatement = "PrivacyStatement";

        private const string EmailEditGoProfileKey = "EmailEditGoProfile";

        private const string AppCenterAppSecretKey = "AppCenterAppSecret";

        private const string DigitalOnboardingTermsKey = "DigitalOnboardingTerms";

        /// <summary>
        /// Cached copies of the looked-up values, filled only by Init; each one is null until Init
        /// runs, and stays null if the lookup returned null for its key.
        /// </summary>
        private string environmentName;
        private string mobileApiBaseUrl;
        private string vacancyShareUrl;
        private string geocodingUrl;
        private string gcmTrackingID;
        private string hockeyAppID;
        private string storeURL;
        /// <summary>
        /// Raw toggle strings; the matching bool properties below turn them into flags by comparing
        /// them with FeatureToggleEnabled.
        /// </summary>
        private string featureToggleGoJobs;
        private string featureToggleGoJobsRegistration;
        private string featureToggleNotificationSettings;
        private string featureToggleJobRating;
        private string featureToggleNewAccount;
        private string featureToggleGuest;
        private string featureToggleVacancies;
        private string featureToggleNetwork;
        private string featureToggleDigitalOnboarding;

        private string goVideoURL;

        private string goVideoYoutubeURL;

        private string generalTermsUrl;

        private string appTermsUrl;

        private string employeeTermsUrl;

        private string privacyStatementUrl;

        private string opco;

        private string emailEditGoProfile;

        private string appCenterAppSecret;

        private string digitalOnboardingTermsUrl;

        /// <summary>
        /// Set in Init from opco; before Init runs it holds the enum's default value.
        /// </summary>
        private AppType appType;

        /// <summary>
        /// Each platform subclass supplies this; nothing in this class reads it.
        /// </summary>
        public abstract string ApplicationPackageName { get; }

        /// <summary>
        /// Platform-specific lookup of a configuration value by key. Init calls it once per key,
        /// and every cached value comes from it, so any null it returns passes straight into the
        /// matching property.
        /// </summary>
        public abstract string GetCustomPropertyAsString(string key);

        /// <summary>
        /// Opco is read first because appType is derived from it; each remaining key is then read
        /// once and stored in its own field. Calling Init again replaces every cached value.
        /// </summary>
        public void Init() {
            opco = GetCustomPropertyAsString(OpcoMetadataKey);
            // The constant is on the left, so a null opco yields false instead of throwing. Only
            // exactly "solneria" gives Daldaren. Any other value, including null or "SOLNERIA", gives
            // DaldarenGo.
            appType = OpcoDaldarenString.Equals(opco) ? AppType.Daldaren : AppType.DaldarenGo;
            environmentName = GetCustomPropertyAsString(EnvironmentMetadataKey);
            mobileApiBaseUrl = GetCustomPropertyAsString(MobileApiBaseUrlMetadataKey);
            vacancyShareUrl = GetCustomPropertyAsString(VacancyShareUrlKey);
            geocodingUrl = GetCustomPropertyAsString(GeocodingUrlMetaDataKey);
            gcmTrackingID = GetCustomPropertyAsString(GcmTrackingIDMetadataKey);
            hockeyAppID = GetCustomPropertyAsString(HockeyAppIDMetadataKey);
            storeURL = GetCustomPropertyAsString(StoreURLMetadataKey);
            featureToggleGoJobs = GetCustomPropertyAsString(FeatureToggleGoJobsMetadataKey);
            featureToggleGoJobsRegistration = GetCustomPropertyAsString(FeatureToggleGoJobsRegistrationMetadataKey);
            featureToggleNotificationSettings = GetCustomPropertyAsString(FeatureToggleNotificationSettingsMetadataKey);
            featureToggleJobRating = GetCustomPropertyAsString(FeatureToggleJobRatingMetadataKey);
            featureToggleNewAccount = GetCustomPropertyAsString(FeatureToggleNewAccountMetadataKey);
            featureToggleGuest = GetCustomPropertyAsString(FeatureToggleGuestMetadataKey);
            featureToggleVacancies = GetCustomPropertyAsString(FeatureToggleVacanciesMetadataKey);
            featureToggleNetwork = GetCustomPropertyAsString(FeatureToggleNetworkMetadataKey);
            featureToggleDigitalOnboarding = GetCustomPropertyAsString(FeatureToggleDigitalOnboardingMetadataKey);
            goVideoURL = GetCustomPropertyAsString(GoVideoURL);
            goVideoYoutubeURL = GetCustomPropertyAsString(GoVideoYoutubeURL);
            generalTermsUrl = GetCustomPropertyAsString(GeneralTerms);
            appTermsUrl = GetCustomPropertyAsString(AppTerms);
            employeeTermsUrl = GetCustomPropertyAsString(EmployeeTerms);
            privacyStatementUrl = GetCustomPropertyAsString(PrivacyStatement);
            emailEditGoProfile = GetCustomPropertyAsString(EmailEditGoProfileKey);
            appCenterAppSecret = GetCustomPropertyAsString(AppCenterAppSecretKey);
            digitalOnboardingTermsUrl = GetCustomPropertyAsString(DigitalOnboardingTermsKey);
        }

        public string AppUuid => AppUuidValue;

        /// <summary>
        /// Returns the value computed in Init; opco is not read again.
        /// </summary>
        public AppType GetAppType() {
            return appType;
        }

        /// <summary>
        /// The opco value exactly as looked up, not normalized; it is null when the lookup returned
        /// null.
        /// </summary>
        public string Opco => opco;

        public string EnvironmentName => environmentName;

        public string MobileApiBaseUrl => mobileApiBaseUrl;

        public string VacancyShareUrl => vacancyShareUrl;

        public string GeocodingUrl => geocodingUrl;

        public string GcmTrackingID => gcmTrackingID;

        public string HockeyAppID => hockeyAppID;

        public string StoreURL => storeURL;

        /// <summary>
        /// Worked case: a stored "enable" gives true, "disable" gives false and "ENABLE" gives
        /// false. The other toggle properties below apply the same rule to their own keys.
        /// </summary>
        public bool GoJobsEnabled => featureToggleGoJobs.Equals(FeatureToggleEnabled);

        public bool GoJobsRegistrationEnabled => featureToggleGoJobsRegistration.Equals(FeatureToggleEnabled);

        public bool NotificationSettingsEnabled => featureToggleNotificationSettings.Equals(FeatureToggleEnabled);

        public bool JobRatingEnabled => featureToggleJobRating.Equals(FeatureToggleEnabled);

        public bool NewAccountEnabled => featureToggleNewAccount.Equals(FeatureToggleEnabled);

        public bool GuestModeEnabled => featureToggleGuest.Equals(FeatureToggleEnabled);

        public bool VacanciesEnabled => featureToggleVacancies.Equals(FeatureToggleEnabled);

        public bool NetworkEnabled => featureToggleNetwork.Equals(FeatureToggleEnabled);

        public bool DigitalOnboardingEnabled => featureToggleDigitalOnboarding.Equals(FeatureToggleEnabled);

        /// <summary>
        /// URL strings are returned exactly as looked up, with no checking or trimming.
        /// </summary>
        public string GoVideoUrl => goVideoURL;

        public string GoVideoYoutubeUrl => goVideoYoutubeURL;

        public string GeneralTermsUrl => generalTermsUrl;

        public string AppTermsUrl => appTermsUrl;

        public string EmployeeTermsUrl => employeeTermsUrl;

        public string PrivacyStatementUrl => privacyStatementUrl;

        public string EmailEditGoProfile => emailEditGoProfile;

        public string AppCenterAppSecret => appCenterAppSecret;

        public string DigitalOnboardingTermsUrl => digitalOnboardingTermsUrl;
    }
}
