/*
 * Timeline entry kinds with fixed values 0 to 3.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Overview
{
    public enum TimelineEntityType
    {
        Title = 0,
        Error = 1,
        Step = 2,
        Finished = 3
    }
}
