/*
 * Data set observer that tells the tab strip view to refresh whenever the observed adapter reports
 * a change. IsAttached is a plain flag that this class never sets itself.
 */
using Android.Database;

namespace MeltaVo.Droid.Source.Widgets.ViewPagerTabStripWidget
{
    public class ViewPagerAdapterObserver : DataSetObserver
    {
        public ViewPagerAdapterObserver(ViewPagerTabStripWidgetView tabStripView) : base()
        {
            this.ViewPagerTabStrip = tabStripView;
        }

        public override void OnChanged()
        {
            ViewPagerTabStrip.NotifyDataSetChanged();
        }

        protected ViewPagerTabStripWidgetView ViewPagerTabStrip { get; private set; }

        public bool IsAttached { get; set; }
    }
}
