/*
 * Carries a single string payload for navigating to extra-shift details.
 */
namespace MeltaVo.Core.Code.Schedule.ExtraShiftDetail
{
    public class ExtraShiftDetailNavigationParameter
    {
        public string Data { get; set; }
    }
}
