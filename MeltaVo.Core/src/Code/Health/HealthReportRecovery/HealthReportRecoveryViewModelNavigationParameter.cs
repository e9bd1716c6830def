/*
 * Carries the leave type and the came-from-home flag into the recovery view model's Prepare.
 */
using MeltaVo.Core.Code.Health.Common;

namespace MeltaVo.Core.Code.Health.HealthReportRecovery
{
    public class HealthReportRecoveryViewModelNavigationParameter
    {
        public SicknessType SicknessType { get; set; }
        public bool CameFromHome { get; set; }
    }
}
