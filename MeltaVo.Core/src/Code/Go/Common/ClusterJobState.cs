/*
 * States a cluster job can take; Default is zero.
 */
namespace MeltaVo.Core.Code.Go.Common
{
    public enum ClusterJobState
    {
        Default,
        Error,
        Selected,
        Warning,
        SelectedWarning,
        Disabled
    }
}
