using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Code.Go.GoDetail
{
    /// <summary>
    /// The job to show; MessageId is set when the detail is opened from an inbox message, which is
    /// then marked read.
    /// </summary>
    public class GoDetailNavigationParameter : NavigationParameters
    {
        public string RequestNumber { get; set; }

        public GoJobType GoJobType { get; set; }

        public string MessageId { get; set; }

        public GoJob GoJob { get; set; }
    }
}
