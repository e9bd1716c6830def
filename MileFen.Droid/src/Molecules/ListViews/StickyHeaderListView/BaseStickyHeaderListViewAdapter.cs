using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MileFen.Droid.Source.Molecules.ListViews.StickyHeaderListView
{
    /// <summary>
    /// Adapter of a list whose section rows stick to the top while scrolling: the subclass tells
    /// which layout a header at a position uses, fills it, and handles a tap on it.
    /// </summary>
    public abstract class BaseStickyHeaderListViewAdapter : ListViewAdapter
    {
        protected BaseStickyHeaderListViewAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public abstract int GetStickyHeaderLayout(int headerPosition);

        public abstract void SetStickyHeaderData(View header, int headerPosition);

        public abstract void StickyHeaderClicked(int headerPosition);
    }
}
