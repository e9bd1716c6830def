/*
 * Health states numbered explicitly from 1 to 4, so no member has the default value 0.
 */
namespace MeltaVo.Core.SubViewModels.Health
{
    public enum HealthType
    {
        CreateHealthReport = 1,
        ReportedSick = 2,
        ReportedBetter = 3,
        MaternityLeave = 4
    }
}
