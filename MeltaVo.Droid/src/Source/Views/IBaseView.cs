/*
 * Contract for a view that can return the fragment it currently shows.
 */
using AndroidX.Fragment.App;

namespace MeltaVo.Droid.Source.Views
{
    public interface IBaseView
    {
        Fragment GetCurrentlyShownFragment();
    }
}
