namespace MeltaVo.Core.Model.Messages.Internal;

/// <summary>
/// Enumeration of all personalized and random screens that should be displayed on a random moment in the checkin flow.
/// </summary>
public enum InternalMessageType
{
    // Personalized internal messages
    Tour,
    /// <summary>
    /// Tour is the first member; without explicit numbers, any reordering changes the integer
    /// values.
    /// </summary>
    CreateAccount,
    Announcement,
    HealthSick,
    HealthMaternity,
    GoVideo,
    GoWait,
    GoRegistrationApproved,
    GoRegistrationRejected,
    Sinterklaas,
    Christmas,
    Schedule,
    OnboardingPreboarding,
    OnboardingIdentificationFlow,
    OnboardingAdminFlow,
    NetworkConnect,
    HealthSafe,
    HealthContagious,
    COVID_INDIA_SELFIE_REMINDER,
    ONBOARDING_TAAL,
    ONBOARDING_ORANJE
}
