namespace MeltaVo.Core.Code.Common {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Build.Tasks.StronglyTypedResourceBuilder", "15.1.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ScreenAnalytics {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScreenAnalytics() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MeltaVo.Core.Code.Common.ScreenAnalytics", typeof(ScreenAnalytics).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AccountSettings.
        /// </summary>
        internal static string AccountSettings {
            get {
                return ResourceManager.GetString("AccountSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ActivatedAccount.
        /// </summary>
        internal static string ActivatedAccount {
            get {
                return ResourceManager.GetString("ActivatedAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddressInfoTabGoRegistration.
        /// </summary>
        internal static string AddressInfoTabGoRegistration {
            get {
                return ResourceManager.GetString("AddressInfoTabGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AnnualStatementDetail.
        /// </summary>
        internal static string AnnualStatementDetail {
            get {
                return ResourceManager.GetString("AnnualStatementDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AppUpdateAvailable.
        /// </summary>
        internal static string AppUpdateAvailable {
            get {
                return ResourceManager.GetString("AppUpdateAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Availability.
        /// </summary>
        internal static string Availability {
            get {
                return ResourceManager.GetString("Availability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AvailabilityExtraExplanation.
        /// </summary>
        internal static string AvailabilityExtraExplanation {
            get {
                return ResourceManager.GetString("AvailabilityExtraExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AvailabilityRequest.
        /// </summary>
        internal static string AvailabilityRequest {
            get {
                return ResourceManager.GetString("AvailabilityRequest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BiometricsSetup.
        /// </summary>
        internal static string BiometricsSetup {
            get {
                return ResourceManager.GetString("BiometricsSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ContactInfoTabGoRegistration.
        /// </summary>
        internal static string ContactInfoTabGoRegistration {
            get {
                return ResourceManager.GetString("ContactInfoTabGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CountrySearch.
        /// </summary>
        internal static string CountrySearch {
            get {
                return ResourceManager.GetString("CountrySearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CreateAccountForm.
        /// </summary>
        internal static string CreateAccountForm {
            get {
                return ResourceManager.GetString("CreateAccountForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DeleteAccount.
        /// </summary>
        internal static string DeleteAccount {
            get {
                return ResourceManager.GetString("DeleteAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationBackSideCamera.
        /// </summary>
        internal static string DocumentVerificationBackSideCamera {
            get {
                return ResourceManager.GetString("DocumentVerificationBackSideCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationBacksideExplanation.
        /// </summary>
        internal static string DocumentVerificationBacksideExplanation {
            get {
                return ResourceManager.GetString("DocumentVerificationBacksideExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationBacksideReview.
        /// </summary>
        internal static string DocumentVerificationBacksideReview {
            get {
                return ResourceManager.GetString("DocumentVerificationBacksideReview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationCriteria.
        /// </summary>
        internal static string DocumentVerificationCriteria {
            get {
                return ResourceManager.GetString("DocumentVerificationCriteria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationDocumentTypeSelection.
        /// </summary>
        internal static string DocumentVerificationDocumentTypeSelection {
            get {
                return ResourceManager.GetString("DocumentVerificationDocumentTypeSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationFrontsideCamera.
        /// </summary>
        internal static string DocumentVerificationFrontsideCamera {
            get {
                return ResourceManager.GetString("DocumentVerificationFrontsideCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationFrontsideExplanation.
        /// </summary>
        internal static string DocumentVerificationFrontsideExplanation {
            get {
                return ResourceManager.GetString("DocumentVerificationFrontsideExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationFrontsideReview.
        /// </summary>
        internal static string DocumentVerificationFrontsideReview {
            get {
                return ResourceManager.GetString("DocumentVerificationFrontsideReview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationIntroduction.
        /// </summary>
        internal static string DocumentVerificationIntroduction {
            get {
                return ResourceManager.GetString("DocumentVerificationIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DocumentVerificationNearbyCheck.
        /// </summary>
        internal static string DocumentVerificationNearbyCheck {
            get {
                return ResourceManager.GetString("DocumentVerificationNearbyCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExplanationGoRegistration.
        /// </summary>
        internal static string ExplanationGoRegistration {
            get {
                return ResourceManager.GetString("ExplanationGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExtraShifts.
        /// </summary>
        internal static string ExtraShifts {
            get {
                return ResourceManager.GetString("ExtraShifts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExtrasShiftsDetail.
        /// </summary>
        internal static string ExtrasShiftsDetail {
            get {
                return ResourceManager.GetString("ExtrasShiftsDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FinancesAnnualstatement.
        /// </summary>
        internal static string FinancesAnnualstatement {
            get {
                return ResourceManager.GetString("FinancesAnnualstatement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FinancesPayment.
        /// </summary>
        internal static string FinancesPayment {
            get {
                return ResourceManager.GetString("FinancesPayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FinancesPayslip.
        /// </summary>
        internal static string FinancesPayslip {
            get {
                return ResourceManager.GetString("FinancesPayslip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ForgotLogin.
        /// </summary>
        internal static string ForgotLogin {
            get {
                return ResourceManager.GetString("ForgotLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ForgotLoginConfirmation.
        /// </summary>
        internal static string ForgotLoginConfirmation {
            get {
                return ResourceManager.GetString("ForgotLoginConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GeneralTour.
        /// </summary>
        internal static string GeneralTour {
            get {
                return ResourceManager.GetString("GeneralTour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoActivateConfirmation.
        /// </summary>
        internal static string GoActivateConfirmation {
            get {
                return ResourceManager.GetString("GoActivateConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoAssessment.
        /// </summary>
        internal static string GoAssessment {
            get {
                return ResourceManager.GetString("GoAssessment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoDeactivate.
        /// </summary>
        internal static string GoDeactivate {
            get {
                return ResourceManager.GetString("GoDeactivate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoDectivateConfirmation.
        /// </summary>
        internal static string GoDectivateConfirmation {
            get {
                return ResourceManager.GetString("GoDectivateConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoJobDetail.
        /// </summary>
        internal static string GoJobDetail {
            get {
                return ResourceManager.GetString("GoJobDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoQuit.
        /// </summary>
        internal static string GoQuit {
            get {
                return ResourceManager.GetString("GoQuit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoQuitConfirmation.
        /// </summary>
        internal static string GoQuitConfirmation {
            get {
                return ResourceManager.GetString("GoQuitConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoRegistrationIntroduction.
        /// </summary>
        internal static string GoRegistrationIntroduction {
            get {
                return ResourceManager.GetString("GoRegistrationIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoRequestOnboarding.
        /// </summary>
        internal static string GoRequestOnboarding {
            get {
                return ResourceManager.GetString("GoRequestOnboarding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GoSettings.
        /// </summary>
        internal static string GoSettings {
            get {
                return ResourceManager.GetString("GoSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HealthOverview.
        /// </summary>
        internal static string HealthOverview {
            get {
                return ResourceManager.GetString("HealthOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HealthReportRecovery.
        /// </summary>
        internal static string HealthReportRecovery {
            get {
                return ResourceManager.GetString("HealthReportRecovery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HealthReportSickStepOne.
        /// </summary>
        internal static string HealthReportSickStepOne {
            get {
                return ResourceManager.GetString("HealthReportSickStepOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HealthReportSickStepTwo.
        /// </summary>
        internal static string HealthReportSickStepTwo {
            get {
                return ResourceManager.GetString("HealthReportSickStepTwo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HolidayBalance.
        /// </summary>
        internal static string HolidayBalance {
            get {
                return ResourceManager.GetString("HolidayBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Home.
        /// </summary>
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IKBBMC.
        /// </summary>
        internal static string IkBbmc {
            get {
                return ResourceManager.GetString("IkBbmc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to InboxGeneral.
        /// </summary>
        internal static string InboxGeneral {
            get {
                return ResourceManager.GetString("InboxGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to InboxMessageDetail.
        /// </summary>
        internal static string InboxMessageDetail {
            get {
                return ResourceManager.GetString("InboxMessageDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to InboxPlanning.
        /// </summary>
        internal static string InboxPlanning {
            get {
                return ResourceManager.GetString("InboxPlanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JobOverview.
        /// </summary>
        internal static string JobOverview {
            get {
                return ResourceManager.GetString("JobOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JobTypesSelectionTabGoRegistration.
        /// </summary>
        internal static string JobTypesSelectionTabGoRegistration {
            get {
                return ResourceManager.GetString("JobTypesSelectionTabGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LanguageSelection.
        /// </summary>
        internal static string LanguageSelection {
            get {
                return ResourceManager.GetString("LanguageSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LanguageSettings.
        /// </summary>
        internal static string LanguageSettings {
            get {
                return ResourceManager.GetString("LanguageSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LbvApply.
        /// </summary>
        internal static string LbvApply {
            get {
                return ResourceManager.GetString("LbvApply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LbvApplyMultipleEmployer.
        /// </summary>
        internal static string LbvApplyMultipleEmployer {
            get {
                return ResourceManager.GetString("LbvApplyMultipleEmployer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LbvConfirmation.
        /// </summary>
        internal static string LbvConfirmation {
            get {
                return ResourceManager.GetString("LbvConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LbvDateSelection.
        /// </summary>
        internal static string LbvDateSelection {
            get {
                return ResourceManager.GetString("LbvDateSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LbvDocumentPreview.
        /// </summary>
        internal static string LbvDocumentPreview {
            get {
                return ResourceManager.GetString("LbvDocumentPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LbvIntroduction.
        /// </summary>
        internal static string LbvIntroduction {
            get {
                return ResourceManager.GetString("LbvIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LbvOtherEmployer.
        /// </summary>
        internal static string LbvOtherEmployer {
            get {
                return ResourceManager.GetString("LbvOtherEmployer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LbvOtherEmployerApplied.
        /// </summary>
        internal static string LbvOtherEmployerApplied {
            get {
                return ResourceManager.GetString("LbvOtherEmployerApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LeaveDORVIMEX.
        /// </summary>
        internal static string LeaveDorvimex {
            get {
                return ResourceManager.GetString("LeaveDorvimex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login.
        /// </summary>
        internal static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MailingListResultGoRegistration.
        /// </summary>
        internal static string MailingListResultGoRegistration {
            get {
                return ResourceManager.GetString("MailingListResultGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main.
        /// </summary>
        internal static string Main {
            get {
                return ResourceManager.GetString("Main", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MyAgreementsOverview.
        /// </summary>
        internal static string MyAgreementsOverview {
            get {
                return ResourceManager.GetString("MyAgreementsOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MyAgreementsPreview.
        /// </summary>
        internal static string MyAgreementsPreview {
            get {
                return ResourceManager.GetString("MyAgreementsPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MyJobs.
        /// </summary>
        internal static string MyJobs {
            get {
                return ResourceManager.GetString("MyJobs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NotificationSettings.
        /// </summary>
        internal static string NotificationSettings {
            get {
                return ResourceManager.GetString("NotificationSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OnlineOnboardingOverview.
        /// </summary>
        internal static string OnlineOnboardingOverview {
            get {
                return ResourceManager.GetString("OnlineOnboardingOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OtpFinish.
        /// </summary>
        internal static string OtpFinish {
            get {
                return ResourceManager.GetString("OtpFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PayslipsDetail.
        /// </summary>
        internal static string PayslipsDetail {
            get {
                return ResourceManager.GetString("PayslipsDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInformationAddress.
        /// </summary>
        internal static string PersonalInformationAddress {
            get {
                return ResourceManager.GetString("PersonalInformationAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInformationBank.
        /// </summary>
        internal static string PersonalInformationBank {
            get {
                return ResourceManager.GetString("PersonalInformationBank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInformationBsnExplanation.
        /// </summary>
        internal static string PersonalInformationBsnExplanation {
            get {
                return ResourceManager.GetString("PersonalInformationBsnExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInformationConfirmation.
        /// </summary>
        internal static string PersonalInformationConfirmation {
            get {
                return ResourceManager.GetString("PersonalInformationConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInformationContact.
        /// </summary>
        internal static string PersonalInformationContact {
            get {
                return ResourceManager.GetString("PersonalInformationContact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInformationIntroduction.
        /// </summary>
        internal static string PersonalInformationIntroduction {
            get {
                return ResourceManager.GetString("PersonalInformationIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInformationProfile.
        /// </summary>
        internal static string PersonalInformationProfile {
            get {
                return ResourceManager.GetString("PersonalInformationProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInformationSroi.
        /// </summary>
        internal static string PersonalInformationSroi {
            get {
                return ResourceManager.GetString("PersonalInformationSroi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PersonalInfoTabGoRegistration.
        /// </summary>
        internal static string PersonalInfoTabGoRegistration {
            get {
                return ResourceManager.GetString("PersonalInfoTabGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PincodeSetup.
        /// </summary>
        internal static string PincodeSetup {
            get {
                return ResourceManager.GetString("PincodeSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreBoardingDocumentissuedCountry.
        /// </summary>
        internal static string PreBoardingDocumentissuedCountry {
            get {
                return ResourceManager.GetString("PreBoardingDocumentissuedCountry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreboardingFlowSelection.
        /// </summary>
        internal static string PreboardingFlowSelection {
            get {
                return ResourceManager.GetString("PreboardingFlowSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreboardingIntroduction.
        /// </summary>
        internal static string PreboardingIntroduction {
            get {
                return ResourceManager.GetString("PreboardingIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreboardingIntroSteps.
        /// </summary>
        internal static string PreboardingIntroSteps {
            get {
                return ResourceManager.GetString("PreboardingIntroSteps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreboardingOffline.
        /// </summary>
        internal static string PreboardingOffline {
            get {
                return ResourceManager.GetString("PreboardingOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PreboardingTerms.
        /// </summary>
        internal static string PreboardingTerms {
            get {
                return ResourceManager.GetString("PreboardingTerms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PrivacyStatement.
        /// </summary>
        internal static string PrivacyStatement {
            get {
                return ResourceManager.GetString("PrivacyStatement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PrivacyStatementTabGoRegistration.
        /// </summary>
        internal static string PrivacyStatementTabGoRegistration {
            get {
                return ResourceManager.GetString("PrivacyStatementTabGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RegionSelectionTabGoRegistration.
        /// </summary>
        internal static string RegionSelectionTabGoRegistration {
            get {
                return ResourceManager.GetString("RegionSelectionTabGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RejectedGoRegistration.
        /// </summary>
        internal static string RejectedGoRegistration {
            get {
                return ResourceManager.GetString("RejectedGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schedule.
        /// </summary>
        internal static string Schedule {
            get {
                return ResourceManager.GetString("Schedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ScheduleDetails.
        /// </summary>
        internal static string ScheduleDetails {
            get {
                return ResourceManager.GetString("ScheduleDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ScheduleExportStepOne.
        /// </summary>
        internal static string ScheduleExportStepOne {
            get {
                return ResourceManager.GetString("ScheduleExportStepOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ScheduleExportStepTwo.
        /// </summary>
        internal static string ScheduleExportStepTwo {
            get {
                return ResourceManager.GetString("ScheduleExportStepTwo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ScheduleOverview.
        /// </summary>
        internal static string ScheduleOverview {
            get {
                return ResourceManager.GetString("ScheduleOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ScheduleWeekSettings.
        /// </summary>
        internal static string ScheduleWeekSettings {
            get {
                return ResourceManager.GetString("ScheduleWeekSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SearchingForJobsTabGoRegistration.
        /// </summary>
        internal static string SearchingForJobsTabGoRegistration {
            get {
                return ResourceManager.GetString("SearchingForJobsTabGoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SelfieVerificationCamera.
        /// </summary>
        internal static string SelfieVerificationCamera {
            get {
                return ResourceManager.GetString("SelfieVerificationCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SelfieVerificationExplanationPartOne.
        /// </summary>
        internal static string SelfieVerificationExplanationPartOne {
            get {
                return ResourceManager.GetString("SelfieVerificationExplanationPartOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SelfieVerificationExplanationPartTwo.
        /// </summary>
        internal static string SelfieVerificationExplanationPartTwo {
            get {
                return ResourceManager.GetString("SelfieVerificationExplanationPartTwo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SelfieVerificationReview.
        /// </summary>
        internal static string SelfieVerificationReview {
            get {
                return ResourceManager.GetString("SelfieVerificationReview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SetPin.
        /// </summary>
        internal static string SetPin {
            get {
                return ResourceManager.GetString("SetPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SettingsExportSchedule.
        /// </summary>
        internal static string SettingsExportSchedule {
            get {
                return ResourceManager.GetString("SettingsExportSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SettingsOverview.
        /// </summary>
        internal static string SettingsOverview {
            get {
                return ResourceManager.GetString("SettingsOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SettingsSchedule.
        /// </summary>
        internal static string SettingsSchedule {
            get {
                return ResourceManager.GetString("SettingsSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SettingsSecurity.
        /// </summary>
        internal static string SettingsSecurity {
            get {
                return ResourceManager.GetString("SettingsSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SettingsTermsAndConditions.
        /// </summary>
        internal static string SettingsTermsAndConditions {
            get {
                return ResourceManager.GetString("SettingsTermsAndConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SignBankLoginPossibility.
        /// </summary>
        internal static string SignBankLoginPossibility {
            get {
                return ResourceManager.GetString("SignBankLoginPossibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SignBankSelection.
        /// </summary>
        internal static string SignBankSelection {
            get {
                return ResourceManager.GetString("SignBankSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SignFinish.
        /// </summary>
        internal static string SignFinish {
            get {
                return ResourceManager.GetString("SignFinish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SignIDINExplanation.
        /// </summary>
        internal static string SignIdinExplanation {
            get {
                return ResourceManager.GetString("SignIdinExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SignIntroduction.
        /// </summary>
        internal static string SignIntroduction {
            get {
                return ResourceManager.GetString("SignIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SmsIntroduction.
        /// </summary>
        internal static string SmsIntroduction {
            get {
                return ResourceManager.GetString("SmsIntroduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SmsProvide.
        /// </summary>
        internal static string SmsProvide {
            get {
                return ResourceManager.GetString("SmsProvide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Support.
        /// </summary>
        internal static string Support {
            get {
                return ResourceManager.GetString("Support", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarDocumentVerification.
        /// </summary>
        internal static string TabbarDocumentVerification {
            get {
                return ResourceManager.GetString("TabbarDocumentVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarFinances.
        /// </summary>
        internal static string TabbarFinances {
            get {
                return ResourceManager.GetString("TabbarFinances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarGoJob.
        /// </summary>
        internal static string TabbarGoJob {
            get {
                return ResourceManager.GetString("TabbarGoJob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarGoSignup.
        /// </summary>
        internal static string TabbarGoSignup {
            get {
                return ResourceManager.GetString("TabbarGoSignup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarHealthReportSick.
        /// </summary>
        internal static string TabbarHealthReportSick {
            get {
                return ResourceManager.GetString("TabbarHealthReportSick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarInbox.
        /// </summary>
        internal static string TabbarInbox {
            get {
                return ResourceManager.GetString("TabbarInbox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarLbv.
        /// </summary>
        internal static string TabbarLbv {
            get {
                return ResourceManager.GetString("TabbarLbv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarOtpSign.
        /// </summary>
        internal static string TabbarOtpSign {
            get {
                return ResourceManager.GetString("TabbarOtpSign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarPersonalInformation.
        /// </summary>
        internal static string TabbarPersonalInformation {
            get {
                return ResourceManager.GetString("TabbarPersonalInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarPreBoarding.
        /// </summary>
        internal static string TabbarPreBoarding {
            get {
                return ResourceManager.GetString("TabbarPreBoarding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarSelfieVerification.
        /// </summary>
        internal static string TabbarSelfieVerification {
            get {
                return ResourceManager.GetString("TabbarSelfieVerification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarSign.
        /// </summary>
        internal static string TabbarSign {
            get {
                return ResourceManager.GetString("TabbarSign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarVacancies.
        /// </summary>
        internal static string TabbarVacancies {
            get {
                return ResourceManager.GetString("TabbarVacancies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TabbarVud.
        /// </summary>
        internal static string TabbarVud {
            get {
                return ResourceManager.GetString("TabbarVud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TimeSheetOverview.
        /// </summary>
        internal static string TimeSheetOverview {
            get {
                return ResourceManager.GetString("TimeSheetOverview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TimeSheetSubmit.
        /// </summary>
        internal static string TimeSheetSubmit {
            get {
                return ResourceManager.GetString("TimeSheetSubmit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TokenExpired.
        /// </summary>
        internal static string TokenExpired {
            get {
                return ResourceManager.GetString("TokenExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TooManyAttempts.
        /// </summary>
        internal static string TooManyAttempts {
            get {
                return ResourceManager.GetString("TooManyAttempts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlock.
        /// </summary>
        internal static string Unlock {
            get {
                return ResourceManager.GetString("Unlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesApplyOnWeb.
        /// </summary>
        internal static string VacanciesApplyOnWeb {
            get {
                return ResourceManager.GetString("VacanciesApplyOnWeb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesDetail.
        /// </summary>
        internal static string VacanciesDetail {
            get {
                return ResourceManager.GetString("VacanciesDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesDirectApplyForm.
        /// </summary>
        internal static string VacanciesDirectApplyForm {
            get {
                return ResourceManager.GetString("VacanciesDirectApplyForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesDirectApplyPreviousmotivations.
        /// </summary>
        internal static string VacanciesDirectApplyPreviousmotivations {
            get {
                return ResourceManager.GetString("VacanciesDirectApplyPreviousmotivations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesDirectApplyThankYou.
        /// </summary>
        internal static string VacanciesDirectApplyThankYou {
            get {
                return ResourceManager.GetString("VacanciesDirectApplyThankYou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesLocationSearch.
        /// </summary>
        internal static string VacanciesLocationSearch {
            get {
                return ResourceManager.GetString("VacanciesLocationSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesMyApplications.
        /// </summary>
        internal static string VacanciesMyApplications {
            get {
                return ResourceManager.GetString("VacanciesMyApplications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesMyApplicationsMotivation.
        /// </summary>
        internal static string VacanciesMyApplicationsMotivation {
            get {
                return ResourceManager.GetString("VacanciesMyApplicationsMotivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesPersonalized.
        /// </summary>
        internal static string VacanciesPersonalized {
            get {
                return ResourceManager.GetString("VacanciesPersonalized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesRefinedSearch.
        /// </summary>
        internal static string VacanciesRefinedSearch {
            get {
                return ResourceManager.GetString("VacanciesRefinedSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesResult.
        /// </summary>
        internal static string VacanciesResult {
            get {
                return ResourceManager.GetString("VacanciesResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VacanciesSavedVacancies.
        /// </summary>
        internal static string VacanciesSavedVacancies {
            get {
                return ResourceManager.GetString("VacanciesSavedVacancies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VideogoRegistration.
        /// </summary>
        internal static string VideogoRegistration {
            get {
                return ResourceManager.GetString("VideogoRegistration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VudConfirmation.
        /// </summary>
        internal static string VudConfirmation {
            get {
                return ResourceManager.GetString("VudConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VudDocumentPreview.
        /// </summary>
        internal static string VudDocumentPreview {
            get {
                return ResourceManager.GetString("VudDocumentPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VudExplanation.
        /// </summary>
        internal static string VudExplanation {
            get {
                return ResourceManager.GetString("VudExplanation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VudIntroduction.
        /// </summary>
        internal static string VudIntroduction {
            get {
                return ResourceManager.GetString("VudIntroduction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WhatsNewModal.
        /// </summary>
        internal static string WhatsNewModal {
            get {
                return ResourceManager.GetString("WhatsNewModal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to WorkExperienceTabGoRegistration.
        /// </summary>
        internal static string WorkExperienceTabGoRegistration {
            get {
                return ResourceManager.GetString("WorkExperienceTabGoRegistration", resourceCulture);
            }
        }
    }
}
