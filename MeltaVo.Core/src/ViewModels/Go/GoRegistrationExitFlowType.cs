/*
 * Names the five exit flows a Go registration can take.
 */
namespace MeltaVo.Core.ViewModels.Go
{
    public enum GoRegistrationExitFlowType
    {
        NotSuitable,
        LackOfActiveJobs,
        LackOfActiveJobsWithUserEmailWish,
        NoJobsEmailSubscription,
        NoJobsNoEmailSubscription
    }
}
