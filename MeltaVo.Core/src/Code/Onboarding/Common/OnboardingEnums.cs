/*
 * Defines onboarding enums for navigation stage, process kind, selection results, sign method,
 * user status and step. Only the two result enums set explicit integers; the rest follow
 * declaration order.
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Code.Onboarding.Common
{
    public enum OnboardingNavigationType
    {
        /// <summary>
        /// Unlike the other enums here, these Description codes repeat the member names exactly.
        /// </summary>
        [Display(Description = "NoProcess")]
        NoProcess,
        [Display(Description = "NotStarted")]
        NotStarted,
        [Display(Description = "Preboarding")]
        Preboarding,
        [Display(Description = "IdentificationFlow")]
        IdentificationFlow,
        [Display(Description = "AdminFlow")]
        AdminFlow,
        [Display(Description = "Signing")]
        Signing,
        [Display(Description = "Finished")]
        Finished
    }

    public enum OnboardingProcessType
    {
        [Display(Description = "ONLINE")]
        Online,
        [Display(Description = "OFFLINE")]
        Offline        
    }

    /// <summary>
    /// InvalidCountryCode sits between Success and Error, so Error is 2 here but 1 in
    /// SelectProcessTypeResult.
    /// </summary>
    public enum SelectIdentityDocumentResult
    {
        [Display(Description = "SUCCESS")]
        Success = 0,
        [Display(Description = "INVALID_COUNTRY_CODE")]
        InvalidCountryCode = 1,
        [Display(Description = "ERROR")]
        Error = 2
    }

    public enum SelectProcessTypeResult
    {
        [Display(Description = "SUCCESS")]
        Success = 0,
        [Display(Description = "ERROR")]
        Error = 1
    }

    public enum SignMethodType
    {
        [Display(Description = "IDIN")]
        Idin,
        [Display(Description = "OTP")]
        Otp,
        /// <summary>
        /// NotSelected has no Description, unlike Idin and Otp.
        /// </summary>
        NotSelected
    }

    public enum UserOnboardingStatus
    {
        [Display(Description = "NO_PROCESS")]
        NoProcess,
        [Display(Description = "IN_PROGRESS")]
        InProgress,
        [Display(Description = "FINISHED")]
        Finished,
        /// <summary>
        /// Unknown has no Description and comes last, at value 3.
        /// </summary>
        Unknown
    }

    public enum UserOnboardingStep
    {
        [Display(Description = "FLOW_SELECTION")]
        FlowSelection,
        [Display(Description = "OFFLINE")]
        Offline,
        [Display(Description = "ONLINE")]
        Online,
        [Display(Description = "FINISHED")]
        Finished,
        /// <summary>
        /// The step enum likewise ends with an undescribed Unknown, at value 4.
        /// </summary>
        Unknown
    }
}
