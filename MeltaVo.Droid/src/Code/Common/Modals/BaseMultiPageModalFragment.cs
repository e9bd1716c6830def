/*
 * Tab fragment base whose view model must be a BaseMultiPageModalSubViewModel.
 */
using MeltaVo.Core.Code.Common.Modals;
using MeltaVo.Droid.Code.Common.TabBar;

namespace MeltaVo.Droid.Code.Common.Modals
{
    public class BaseMultiPageModalFragment<T> : BaseTabFragment<T> where T : BaseMultiPageModalSubViewModel
    {
    }
}
