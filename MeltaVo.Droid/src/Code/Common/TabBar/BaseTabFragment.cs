/*
 * Base for a single tab's fragment that calls its view model's TabAppeared each time its menu goes
 * from hidden to visible.
 */
using MeltaVo.Core.Code.Common;

namespace MeltaVo.Droid.Code.Common.TabBar
{
    public abstract class BaseTabFragment<TViewModel> : BaseFragment<TViewModel>
        where TViewModel : BaseTabViewModel
    {
        public override void SetMenuVisibility(bool menuVisible)
        {
            if (menuVisible && IsMenuVisible != menuVisible)
            {
                ViewModel?.TabAppeared();
            }

            base.SetMenuVisibility(menuVisible);
        }
    }
}
