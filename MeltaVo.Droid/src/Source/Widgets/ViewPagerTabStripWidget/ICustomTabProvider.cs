using Android.Views;

namespace MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget
{
    /// <summary>
    /// Pager adapter that gives its own tab view per page to the tab strip.
    /// </summary>
    public interface ICustomTabProvider
    {
        View GetCustomTabView(ViewGroup parent, int position);
    }
}
