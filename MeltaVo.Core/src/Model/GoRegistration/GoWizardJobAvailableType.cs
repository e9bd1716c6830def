/*
 * Two job availability cases for the Go registration wizard: none or partial.
 */
namespace MeltaVo.Core.Model.GoRegistration
{
    public enum GoWizardJobAvailableType
    {
        NoJobs,
        PartiallyJobs
    }
}
