/*
 * Contract for a host that can return the fragment it currently shows.
 */
using AndroidX.Fragment.App;

namespace MeltaVo.Droid.Source.Base.MvxFragments
{
    public interface IBaseFragment
    {
        Fragment GetCurrentlyShownFragment();
    }
}
