/*
 * Loads the app's configuration from platform metadata once and serves it through read-only
 * members. Init reads every key through the abstract GetCustomPropertyAsString, which each
 * platform subclass implements, and caches each value in a field. Every getter only returns those
 * cached fields, so Init must run before any of them is read. The opco value is read first because
 * the app type is derived from it. Feature toggles are kept as raw strings and turned into
 * booleans on each read by comparing them with the "enable" constant.
 */
namespace MeltaVo.Core.Code.Common.Services.Environment
{
    public abstract class AbstractEnvironmentService : IEnvironmentService
    {
        /// <summary>
        /// Exact, case-sensitive value a toggle key must hold to count as on. For example, "enable"
        /// gives true, while "Enable", "enabled" or "true" give false.
        /// </summary>
        private const string FeatureToggleEnabled = "enable";

        // Metadata keys (custom or standard Xamarin)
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
        private const string FeatureToggleDigitalOnboardingMetadataKey = "FeatureToggleDigitalOnboarding";

        // Private keys
        private const string OpcoDaldarenString = "solneria";
        /// <summary>
        /// Returned as-is by AppUuid and never read from metadata.
        /// </summary>
        private const string AppUuidValue = "DNA";

        

        /// <summary>
        /// Metadata keys for video links, terms and privacy documents, the profile email and the
        /// app secret. Init passes them to GetCustomPropertyAsString in the same way as the keys
        /// above.
        /// </summary>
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
        /// Cached metadata values. Each is written only by Init and stays null until Init has run.
        /// </summary>
        private string environmentName;
        //ApiBaseUrl
        private string mobileApiBaseUrl;
        //VacancyShareUrl
        private string vacancyShareUrl;
        private string geocodingUrl;
        private string gcmTrackingID;
        private string hockeyAppID;
        private string storeURL;
        private string featureToggleGoJobs;
        private string featureToggleGoJobsRegistration;
        private string featureToggleNotificationSettings;
        private string featureToggleJobRating;
        private string featureToggleNewAccount;
        private string featureToggleGuest;
        private string featureToggleVacancies;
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
        /// Not a metadata entry: Init derives it from opco.
        /// </summary>
        private AppType appType;

        /// <summary>
        /// Reads nothing, so a subclass instance is usable only after Init has been called on it.
        /// </summary>
        protected AbstractEnvironmentService()
        {
        }

        /// <summary>
        /// Calling this again re-reads every key and overwrites all cached values, including the
        /// derived app type.
        /// </summary>
        public void Init()
        {
            // Read first because the app type depends on it. Only exactly "solneria" gives SOLNERIA; any
            // other value, including a missing one, gives GO. The constant is the receiver of
            // Equals, so a null opco does not throw.
            opco = GetCustomPropertyAsString(OpcoMetadataKey);

            //For now, it is hardcoded because our backend needs it
            appType = OpcoDaldarenString.Equals(opco) ? AppType.SOLNERIA : AppType.GO;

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

        /// <summary>
        /// The same constant for every instance and platform, and available even before Init.
        /// </summary>
        public string AppUuid => AppUuidValue;

        /// <summary>
        /// Before Init runs, this returns the enum's default value rather than a value derived from
        /// opco.
        /// </summary>
        public AppType GetAppType()
        {
            return appType;
        }

        public string Opco => opco;
        public string EnvironmentName => environmentName;

        public string MobileApiBaseUrl => mobileApiBaseUrl;

        public string VacancyShareUrl => vacancyShareUrl;

        public string GeocodingUrl => geocodingUrl;

        public string GcmTrackingID => gcmTrackingID;

        public string HockeyAppID => hockeyAppID;

        public string StoreURL => storeURL;

        /// <summary>
        /// Each toggle getter calls Equals on the cached string. That string is the receiver, so
        /// Init must have run and the key must have produced a non-null value before these getters
        /// are read.
        /// </summary>
        public bool GoJobsEnabled => featureToggleGoJobs.Equals(FeatureToggleEnabled);

        public bool GoJobsRegistrationEnabled => featureToggleGoJobsRegistration.Equals(FeatureToggleEnabled);

        public bool NotificationSettingsEnabled => featureToggleNotificationSettings.Equals(FeatureToggleEnabled);

        public bool JobRatingEnabled => featureToggleJobRating.Equals(FeatureToggleEnabled);

        public bool NewAccountEnabled => featureToggleNewAccount.Equals(FeatureToggleEnabled);

        public bool GuestModeEnabled=> featureToggleGuest.Equals(FeatureToggleEnabled);

        public bool VacanciesEnabled => featureToggleVacancies.Equals(FeatureToggleEnabled);

        public bool DigitalOnboardingEnabled => featureToggleDigitalOnboarding.Equals(FeatureToggleEnabled);

        public string GoVideoUrl => goVideoURL;

        public string GoVideoYoutubeUrl => goVideoYoutubeURL;

        public string GeneralTermsUrl => generalTermsUrl;

        public string AppTermsUrl => appTermsUrl;

        public string EmployeeTermsUrl => employeeTermsUrl;

        public string PrivacyStatementUrl => privacyStatementUrl;

        public string EmailEditGoProfile => emailEditGoProfile;

        public string AppCenterAppSecret => appCenterAppSecret;

        public string DigitalOnboardingTermsUrl => digitalOnboardingTermsUrl;

        /// <summary>
        /// Platform lookup of one metadata value by key. In this class it is called only from Init,
        /// once for each key.
        /// </summary>
        public abstract string GetCustomPropertyAsString(string key);



        /// <summary>
        /// Supplied by each platform subclass and not touched by Init.
        /// </summary>
        public abstract string ApplicationPackageName { get; }
    }
}
